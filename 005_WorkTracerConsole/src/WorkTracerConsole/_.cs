using System;
using System.IO;
using System.Resources;
using System.Threading;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using WorkTracer;
using System.Diagnostics;
using System.Text;

namespace WorkTracerConsole
{
  internal class 凃
  {
    private static string resourcePrefix = StringEncoding.EncodedStrings.Decode(""); 
      
    internal static Image GetImage(string name)
    {
      try
      {
        Stream stream = null;
        Image image = null;
        stream = typeof(凃).Assembly.GetManifestResourceStream(name);
        if (stream == null)
        {
          stream = typeof(凃).Assembly.GetManifestResourceStream(resourcePrefix + name);
        }
        if (stream != null)
        {
          image = Image.FromStream(stream);
        }
        return image;
      }
      catch
      {
        return null;
      }
    }
    
    private static Hashtable cache = null; 
    internal static Image GetCachedImage(String name)
    {
      try
      {
        if (cache == null)
        {
          cache = new Hashtable();
        }
        if (cache.Contains(name))
        {
          return cache[name] as Image;
        }
        Stream stream = null;
        Image image = null;
        stream = typeof(凃).Assembly.GetManifestResourceStream(resourcePrefix + name);
        if (stream == null)
        {
          stream = typeof(凃).Assembly.GetManifestResourceStream(name);
        }
        if (stream != null)
        {
          image = Image.FromStream(stream);
        }
        if (image != null)
        {
          cache.Add(name, image);
        }
        return image;
      }
      catch
      {
        return null;
      }
    }
    
    internal static byte[] GetResourceBytes(string name)
    {
      try
      {
        Stream stream = null;
        stream = typeof(凃).Assembly.GetManifestResourceStream(name);
        if (stream != null)
        {
          long lg = stream.Length;
          if (lg > 0)
          {
            byte [] bytes = new byte[lg];
            stream.Read(bytes, 0, (int)lg);
            return bytes;
          }
        }
        return null;
      }
      catch
      {
        return null;
      }
    }
    
    internal static Icon GetIcon(string name, int size)
    {
      try
      {
        if (cache == null)
        {
          cache = new Hashtable();
        }
        if (cache.Contains(name + size.ToString()))
        {
          return cache[(name + size.ToString())] as Icon;
        }
        Stream stream = null;
        Icon icon = null;
        stream = typeof(凃).Assembly.GetManifestResourceStream(name);
        if (stream == null)
        {
          stream = typeof(凃).Assembly.GetManifestResourceStream(resourcePrefix + name);
        }
        if (stream != null)
        {
          if (size <= 0)
          {
            icon = new Icon(stream);
          }
          else
          {
            icon = new Icon(stream, size, size);
          }
        }
        if (icon != null)
        {
          cache.Add(name + size.ToString(), icon);
        }
        return icon;
      }
      catch (Exception e)
      {
        MessagesStream.Exception(e);
        return null;
      }
    }

   
    private static Dictionary<int, string> translations = new Dictionary<int, string>();
    private static bool firstMissingWrite = true;
    private static void LogMissingTranslation(string str)
    {
      if (missingLogState == 1)
      {
        return;
      }
      if (missingLogState < 0 && typeof(凃).Name != StringEncoding.EncodedStrings.Decode(""))
      {
        missingLogState = 1;
        return;
      }
      else
      {
        missingLogState = 0;
      }

      if (凄.兲)
      {
        return;
      }

      try
      {
        if (!translations.ContainsKey(str.GetHashCode()))
        {
          translations.Add(str.GetHashCode(), str);

          System.IO.StreamWriter sr = null;
          String lang = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

          String path = typeof(凃).Assembly.CodeBase;
          if (path == null || path.Length <= 0)
          {
            path = WorkTracer.Process.ProcessPath; 
          }
          else
          {
            path = System.IO.Path.GetDirectoryName(path.Replace(StringEncoding.EncodedStrings.Decode(""), ""));
          }

          if (firstMissingWrite)
          {
            sr = new System.IO.StreamWriter(path + StringEncoding.EncodedStrings.Decode("ᚹ") + typeof(凃).Assembly.GetName().Name + StringEncoding.EncodedStrings.Decode("") + lang + StringEncoding.EncodedStrings.Decode(""), false);
          }
          else
          {
            sr = new System.IO.StreamWriter(typeof(凃).Assembly.GetName().Name + StringEncoding.EncodedStrings.Decode("") + lang + StringEncoding.EncodedStrings.Decode(""), true);
          }
          firstMissingWrite = false;
          sr.WriteLine(StringEncoding.EncodedStrings.Decode("") + str + StringEncoding.EncodedStrings.Decode("ᙿ᚜"));
          sr.WriteLine(StringEncoding.EncodedStrings.Decode("") + str + StringEncoding.EncodedStrings.Decode(""));
          StackTrace trace = new StackTrace();
          sr.WriteLine(StringEncoding.EncodedStrings.Decode("") + WorkTracer.XmlTools.XmlEncode(trace.ToString()) + StringEncoding.EncodedStrings.Decode(""));
          sr.WriteLine(StringEncoding.EncodedStrings.Decode(""));
          sr.Close();
        }
      }
      catch
      {
      }
    }

   
    
    
    internal static String 掎(string s)
    {
      return Translate(s);
    }

    internal static void 掎(Control ctrl)
    {
      Translate(ctrl);
    }

    internal static void 掎(Menu menu)
    {
      Translate(menu);
    }

    internal static Image 掊(string name)
    {
      return GetCachedImage(name);
    }

    internal static void 掖(string s_to, string s_subject, string s_message)
    {
      SendMail(s_to, s_subject, s_message);
    }

    internal static String Translate(String path, string s)
    {
      return Translate(s);
    }
    private static string resourceBaseName = StringEncoding.EncodedStrings.Decode("");

    private static System.Resources.ResourceManager resourceManager = null;

    private static int missingLogState = 1;

    internal static String Translate(string s)
    {
      if (凄.兲)
      {
        return s;
      }

      if (s == null || s.Length == 0)
      {
        return s;
      }

      lock (syncRoot)
      {
        if (Thread.CurrentThread.CurrentCulture != WorkTracer.Tools.AppCulture)
        {
          Thread.CurrentThread.CurrentCulture = WorkTracer.Tools.AppCulture;
          Thread.CurrentThread.CurrentUICulture = WorkTracer.Tools.AppCulture;
          translations.Clear();
        }

        int hash = s.GetHashCode(); 
        if (translations.ContainsKey(hash))
        {
          return translations[hash];
        }

        if (resourceManager == null && !resourceLoadAttempted)
        {
          resourceLoadAttempted = true;
          try
          {
            if (resourceManager == null)
            {
              resourceManager = new System.Resources.ResourceManager(resourceBaseName + StringEncoding.EncodedStrings.Decode("") + WorkTracer.Tools.AppCulture.TwoLetterISOLanguageName, typeof(凃).Assembly);
              String res = resourceManager.GetString(StringEncoding.EncodedStrings.Decode("")); // проверка на доступность ресурса - если нет, то исключение
            }
          }
          catch
          {
            resourceManager = null;
          }

          try
          {
            if (resourceManager == null)
            {
              resourceManager = new System.Resources.ResourceManager(resourceBaseName + StringEncoding.EncodedStrings.Decode(""), typeof(凃).Assembly);
              String res = resourceManager.GetString(StringEncoding.EncodedStrings.Decode("")); // проверка на доступность ресурса - если нет, то исключение
            }
          }
          catch
          {
            resourceManager = null;
          }
        }

        if (resourceManager == null)
        {
          LogMissingTranslation(s);
          return WorkTracer.Tools.Translate(s);
        }

        String ls = resourceManager.GetString(s);
        if (ls == null)
        {
          LogMissingTranslation(s);
          return WorkTracer.Tools.Translate(s);
        }
        translations.Add(hash, ls);
        return ls;
      }
    }
    
    private static bool resourceLoadAttempted = false;
    internal static int TranslateInt(string s)
    {
      if (s == null || s.Length <= 0)
      {
        return -1;
      }

      try
      {
        string val = Translate(s);
        return int.Parse(val);
      }
      catch
      {
        return -1;
      }
    }
    
    public static String GetString(string s)
    {
      return Translate(s);
    }


    internal static String Translate(Control ctrl, string str)
    {
      if (凄.兲)
      {
        return str;
      }

      return Translate(GetControlPath(ctrl) + StringEncoding.EncodedStrings.Decode("ᚌ") + str, str);
    }
    
    private static object syncRoot = new object();
    
    internal static void Translate(Control ctrl)
    {
      if (凄.兲 || ctrl == null)
      {
        return;
      }
      Translate(GetControlPath(ctrl.Parent), ctrl);
    }
    
    internal static void Translate(String path, Control ctrl)
    {
      if (凄.兲 || ctrl == null)
      {
        return;
      }

      if (ctrl is TextBoxBase ||
          ctrl is ListControl ||
          ctrl is WebBrowserBase ||
          ctrl is System.Windows.Forms.DateTimePicker ||
          ctrl is System.Windows.Forms.TreeView ||
          ctrl is System.Windows.Forms.ListBox
          )
      {
        return;
      }

      if (!(ctrl.Tag is string) || (string)ctrl.Tag != StringEncoding.EncodedStrings.Decode(""))
      {
        ctrl.Text = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + ctrl.Name, ctrl.Text);
      }

      try
      {
        for (int i = 0; i < ctrl.Controls.Count; i++)
        {
          Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + ctrl.Name, ctrl.Controls[i]);
        }
      }
      catch
      {
      }

      if (ctrl is System.Windows.Forms.TabControl)
      {
        Translate(path, ctrl as System.Windows.Forms.TabControl);
      }

      if (ctrl is System.Windows.Forms.ToolStrip)
      {
        Translate(path, ctrl as System.Windows.Forms.ToolStrip);
      }

      if (ctrl is System.Windows.Forms.ToolBar)
      {
        Translate(path, ctrl as System.Windows.Forms.ToolBar);
      }

      if (ctrl is System.Windows.Forms.ListView)
      {
        Translate(path, ctrl as System.Windows.Forms.ListView);
      }

      if (ctrl is System.Windows.Forms.Label && 
          !String.IsNullOrEmpty(ctrl.Text) && ctrl.Text.IndexOfAny(StringEncoding.EncodedStrings.Decode("").ToCharArray()) >= 0)
      {
        return;
      }

      if (ctrl is System.Windows.Forms.Form)
      {
        Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + ctrl.Name, (ctrl as System.Windows.Forms.Form).MainMenuStrip as ToolStrip);
        Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + ctrl.Name, (ctrl as System.Windows.Forms.Form).Menu as Menu);
      }

      Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + ctrl.Name, ctrl.ContextMenu as Menu);
      Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + ctrl.Name, ctrl.ContextMenuStrip as ToolStrip);
    }
    
    internal static void Translate(String path, System.Windows.Forms.TabControl tabControl)
    {
      if (凄.兲 || tabControl == null)
      {
        return;
      }

      for (int i = 0; i < tabControl.TabPages.Count; i++)
      {
        Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + tabControl.Name, tabControl.TabPages[i]);
      }

      Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + tabControl.Name, tabControl.ContextMenu as Menu);
      Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + tabControl.Name, tabControl.ContextMenuStrip as ToolStrip);
      tabControl.ControlAdded += new System.Windows.Forms.ControlEventHandler(OnTabControlControlAdded);
    }
    
    internal static void Translate(String path, TabPage tabPage)
    {
      if (凄.兲 || tabPage == null)
      {
        return;
      }
      if (tabPage.Tag is string && (string)tabPage.Tag == StringEncoding.EncodedStrings.Decode(""))
      {
        return;
      }

      if (!String.IsNullOrEmpty(tabPage.Text) && tabPage.Text.IndexOfAny(StringEncoding.EncodedStrings.Decode("").ToCharArray()) >= 0)
      {
        return;
      }
      
      if (String.IsNullOrEmpty(tabPage.Name) && !String.IsNullOrEmpty(tabPage.Text))
      {
        tabPage.Name = tabPage.Text + StringEncoding.EncodedStrings.Decode("ᙾᙿ\u1680");
      }

      if (!String.IsNullOrEmpty(tabPage.Name))
      {
        tabPage.Text = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + tabPage.Name, tabPage.Text);
      }
      Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + tabPage.Name, tabPage as Control);
    }
    
    private static void OnTabControlControlAdded(object sender, ControlEventArgs e)
    {
      Translate(GetControlPath(sender as Control), e.Control);
    }
    
    internal static void Translate(String path, ToolStrip toolStrip)
    {
      if (凄.兲 || toolStrip == null)
      {
        return;
      }

      if (!(toolStrip.Tag is string) || (string)toolStrip.Tag != StringEncoding.EncodedStrings.Decode(""))
      {
        if (String.IsNullOrEmpty(toolStrip.Name))
        {
          toolStrip.Name = toolStrip.Text + StringEncoding.EncodedStrings.Decode("ᙾᙿ\u1680");
        }
        else
        {
          toolStrip.Text = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + toolStrip.Name, toolStrip.Text);
        }
      }

      for (int i = 0; i < toolStrip.Items.Count; i++)
      {
        Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + toolStrip.Name, toolStrip.Items[i]);
      }
    }
    
    internal static void Translate(String path, System.Windows.Forms.ToolStripItem toolStripItem)
    {
      if (凄.兲 || toolStripItem == null)
      {
        return;
      }
      if (toolStripItem is ToolStripComboBox ||
          toolStripItem is ToolStripTextBox)
      {
        return;
      }

      if (!(toolStripItem.Tag is string) || (string)toolStripItem.Tag != StringEncoding.EncodedStrings.Decode(""))
      {
        if (String.IsNullOrEmpty(toolStripItem.Name))
        {
          toolStripItem.Name = toolStripItem.Text + StringEncoding.EncodedStrings.Decode("ᙾᙿ\u1680");
        }
        else
        {
          toolStripItem.Text = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + toolStripItem.Name, toolStripItem.Text);
          toolStripItem.ToolTipText = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + toolStripItem.Name, toolStripItem.ToolTipText);
        }
      }

      if (toolStripItem is ToolStripDropDownItem)
      {
        for (int i = 0; i < (toolStripItem as ToolStripDropDownItem).DropDownItems.Count; i++)
        {
          Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + toolStripItem.Name, (toolStripItem as ToolStripDropDownItem).DropDownItems[i]);
        }
      }
    }
    
    internal static void Translate(string path, System.Windows.Forms.ListView listView)
    {
      if (凄.兲 || listView == null)
      {
        return;
      }

      listView.Text = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + listView.Name, listView.Text);

      for (int i = 0; i < listView.Columns.Count; i++)
      {
        if (String.IsNullOrEmpty(listView.Columns[i].Name))
        {
          listView.Columns[i].Name = listView.Columns[i].Text + StringEncoding.EncodedStrings.Decode("ᙾᙿ\u1680");
        }
        String path_item = listView.Columns[i].Name;
        if (!(listView.Columns[i].Tag is string) || (string)listView.Columns[i].Tag != StringEncoding.EncodedStrings.Decode(""))
        {
          listView.Columns[i].Text = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + listView.Name + StringEncoding.EncodedStrings.Decode("ᚌ") + path_item, listView.Columns[i].Text);
        }
      }
    }
    
    internal static void Translate(Menu menu)
    {
      Translate(null, menu);
    }
    
    internal static void Translate(string path, Menu menu)
    {
      if (凄.兲 || menu == null)
      {
        return;
      }
      if (menu.Tag is string && (string)menu.Tag == StringEncoding.EncodedStrings.Decode(""))
      {
        return;
      }

      for (int i = 0; i < menu.MenuItems.Count; i++)
      {
        Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + menu.Name, menu.MenuItems[i]);
      }
    }
    
    internal static void Translate(MenuItem menu)
    {
      Translate(null, menu);
    }
    
    internal static void Translate(string path, MenuItem menu)
    {
      if (凄.兲 || menu == null)
      {
        return;
      }

      if (menu.Text == StringEncoding.EncodedStrings.Decode("ᚊ"))
      {
        return;
      }

      if (menu.Tag is string && (string)menu.Tag == StringEncoding.EncodedStrings.Decode(""))
      {
        return;
      }
      if (String.IsNullOrEmpty(menu.Name) && !String.IsNullOrEmpty(menu.Text))
      {
        menu.Name = menu.Text + StringEncoding.EncodedStrings.Decode("ᙾᙿ\u1680");
      }
      if (!String.IsNullOrEmpty(menu.Name))
      {
        menu.Text = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + menu.Name, menu.Text);
      }

      for (int i = 0; i < menu.MenuItems.Count; i++)
      {
        Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + menu.Name, menu.MenuItems[i]);
      }
    }

    internal static void Translate(string path, System.Windows.Forms.ToolBar tool_bar)
    {
      if (tool_bar.Tag is string && (string)tool_bar.Tag == StringEncoding.EncodedStrings.Decode(""))
      {
        return;
      }
      for (int i = 0; i < tool_bar.Buttons.Count; i++)
      {
        Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + tool_bar.Name, tool_bar.Buttons[i]);
      }
    }
    
    internal static void Translate(String path, ToolBarButton button)
    {
      if (String.IsNullOrEmpty(button.Name))
      {
        button.Name = button.Text + StringEncoding.EncodedStrings.Decode("ᙾᙿ\u1680");
      }
      if (button.Tag is string && (string)button.Tag == StringEncoding.EncodedStrings.Decode(""))
      {
        return;
      }

      string path_item = button.Name;
      button.Text = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + path_item, button.Text);

      button.ToolTipText = Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + path_item, button.ToolTipText);

      Translate(path + StringEncoding.EncodedStrings.Decode("ᚌ") + path_item, button.DropDownMenu);
      return;
    }
    
    private static String GetControlPath(Control ctrl)
    {
      if (ctrl == null)
      {
        return null;
      }
      return GetControlPath(ctrl.Parent) + StringEncoding.EncodedStrings.Decode("ᚌ") + ctrl.Name;
    }
    
    public static String FormatKeyValueText(String str)
    {
      if (str == null || str.Length <= 0)
      {
        return str;
      }
      String new_str = "";
      new_str = new_str + StringEncoding.EncodedStrings.Decode("");
      String[] slist = str.Replace(StringEncoding.EncodedStrings.Decode("ᙪᙨ"), StringEncoding.EncodedStrings.Decode("ᙧ")).Split(new char[] { '\n' });

      for (int i = 0; i < slist.Length; i++)
      {
        int index = slist[i].IndexOf((char)61); // "="
        if (index < 0)
        {
          new_str = new_str + StringEncoding.EncodedStrings.Decode("") + slist[i] + StringEncoding.EncodedStrings.Decode("ᙧ");
        }
        else
        {
          new_str = new_str + StringEncoding.EncodedStrings.Decode("") + slist[i].Substring(0, index + 1) +
            StringEncoding.EncodedStrings.Decode("") + slist[i].Substring(index + 1) +
            StringEncoding.EncodedStrings.Decode("ᙧ");
        }
      }

      new_str = new_str + StringEncoding.EncodedStrings.Decode("ᛚ");
      return new_str;
    }
    
    public static void SendMail(string s_to, string s_subject, string s_message)
    {
      string link = StringEncoding.EncodedStrings.Decode("") + s_to;

      string subject = "";
      if (s_subject != null && s_subject.Length > 0)
      {
        subject = StringEncoding.EncodedStrings.Decode("") + s_subject;
      }

      string message = "";
      if (s_message != null && s_message.Length > 0)
      {
        message = StringEncoding.EncodedStrings.Decode("") + s_message;
      }

      link = link + subject + message;
      link = link.Replace(
          StringEncoding.EncodedStrings.Decode("ᙽ"),
          StringEncoding.EncodedStrings.Decode("ᛟᛜ")
          );
      link = link.Replace(
          StringEncoding.EncodedStrings.Decode("ᙧ"),
          StringEncoding.EncodedStrings.Decode("\u16f8᛭ᛚ")
          );

      System.Diagnostics.Process.Start(link);
    }
  }
}
