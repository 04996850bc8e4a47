/*
 * Lets a designer property grid edit a string property by opening a modal URL picker dialog.
 * EditValue needs the host to offer a Windows Forms editor service, then hands the current value,
 * together with the Caption, Filter and Options properties, to UrlBuilder.BuildUrl. Subclasses can
 * override those three properties to change the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.UI.Design;

namespace Torbetra.Web
{
    /// <summary>
    /// <para>用于显示URL选择对话框的编辑器。</para>
    /// </summary>
    public class UrlEditorEx : UITypeEditor
    {
        /// <summary>
        /// <para>初始化 <see cref="UrlEditorEx"/> 类的新实例。</para>
        /// </summary>
        public UrlEditorEx() : base()
        {
        }

        /// <summary>
        /// <para>编辑URL。</para>
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a provider or editor service, no dialog opens and the incoming value is
            // returned as it was.
            if ((provider != null) && (provider.GetService(typeof(IWindowsFormsEditorService)) != null))
            {
                // The cast accepts a string or null; a value of any other type throws
                // InvalidCastException.
                string str = (string)value;
                string caption = Caption;
                string filter = Filter;
                str = UrlBuilder.BuildUrl(provider, (Control)null, str, caption, filter, Options);
                // BuildUrl returns null when the user cancels the dialog, so the original value is
                // kept.
                if (str != null)
                {
                    value = str;
                }
            }

            return value;
        }

        /// <summary>
        /// <para>获取编辑器样式。</para>
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button, and clicking it calls
            // EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// <para>获取构建器的标题。</para>
        /// </summary>
        protected virtual string Caption
        {
            get
            {
                return "URL Builder";
            }
        }

        /// <summary>
        /// <para>获取URL过滤器。</para>
        /// </summary>
        protected virtual string Filter
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// <para>获取构建器选项。</para>
        /// </summary>
        protected virtual UrlBuilderOptions Options
        {
            get
            {
                return UrlBuilderOptions.None;
            }
        }
    }
}
