/*
 * Builds one HTML report of network shares for a list of workstations, with an option to refresh
 * each workstation's share list over WMI first. MakeReport walks the list, picks a path for each
 * entry, reports progress through the caller's callback and, when a refresh is needed and a first
 * WMI connection succeeds, hands over to RefreshShares. It then renders a section of share rows
 * for each workstation and appends base64-encoded resources to the markup. The static type table
 * is built lazily and shared by all instances.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using WorkTracer;
using WorkTracer.Reporting;
using WorkTracer.Plugin;
using WorkTracer.Windows.Forms;
using WorkTracer.Windows.WMI;
using WorkTracer.Data;

namespace WorkTracerPlugins.Workstation
{
  public class WorkstationShareReport : WSReportPlugin
  {
    /// <summary>
    /// Maps a raw share-type value to an index for the switch below; it is created on the first
    /// share that has a type value and kept for later reports.
    /// </summary>
    private static Dictionary<string, int> shareTypeIndices;

    /// <summary>
    /// Sent as the progress value with the Connecting notice in RefreshShares.
    /// </summary>
    private float refreshProgress;

    public override string DisplayName => l.冼.徝(儺.冾.循(""));

    public override Image Image => l.冼.徘(儺.冾.循(""));

    public override string Description => l.冼.徝(儺.冾.循(""));

    public override PluginCategory Category => PluginCategory.Workstation;

    protected override void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// Returns the whole report as one string; entries that are not IWorkstation add nothing. The
    /// cancel answer is read only after the Refreshing notice, so only that answer stops the loop.
    /// </summary>
    public override string MakeReport(ArrayList workstationList, bool refreshWorkstationShares, bool separatePages, ProgressHandle progressHandle, Control parent)
    {
      bool cancel = false;
      string report = "";
      for (int workstationIndex = 0; workstationIndex < workstationList.Count; ++workstationIndex)
      {
        IWorkstation workstation = workstationList[workstationIndex] as IWorkstation;
        if (workstation != null)
        {
          // && binds tighter than ||, so a refresh happens when it is forced, or when the ID is
          // negative and no shares are cached. With the flag false, ID -1 and no shares, it
          // refreshes; with ID 5 and no shares, it reports a failure instead.
          if (refreshWorkstationShares || workstation.ID < 0 && (workstation.Shares == null || workstation.Shares.Length == 0))
          {
            progressHandle?.Invoke(this, workstation, ProgressState.Refreshing, 0.0f, l.冼.徝(儺.冾.循("")), out cancel);
            if (cancel)
              break;
            string errorMsg = null;
            // A first connection, made with the parent control, checks that the host can be
            // reached; RefreshShares connects again on its own. A failed connection reports
            // errorMsg, or a fixed text when errorMsg is null.
            ManagementScopeEx scope = WMICommon.ConnectToWMI(parent, workstation.DnsName, out errorMsg);
            if (scope == null)
              progressHandle?.Invoke(this, workstation, ProgressState.RefreshingFailed, 1f, errorMsg == null ? l.冼.徝(儺.冾.循("")) : errorMsg, out cancel);
            else
              this.RefreshShares(workstation, progressHandle);
          }
          else if (progressHandle != null)
          {
            // Without a refresh, the progress state only shows whether cached shares exist.
            if (workstation.Shares != null && workstation.Shares.Length > 0)
              progressHandle(this, workstation, ProgressState.SuccessfullyRefreshed, 1f, l.冼.徝(儺.冾.循("")), out cancel);
            else
              progressHandle(this, workstation, ProgressState.RefreshingFailed, 0.0f, l.冼.徝(儺.冾.循("")), out cancel);
          }
          string section = 儺.冾.循("") + l.冼.徝(儺.冾.循("")) + 儺.冾.循("") + workstation.ToString() + 儺.冾.循("") + l.冼.徝(儺.冾.循("")) + 儺.冾.循("") + l.冼.徝(儺.冾.循("")) + 儺.冾.循("") + l.冼.徝(儺.冾.循("")) + 儺.冾.循("") + l.冼.徝(儺.冾.循("")) + 儺.冾.循("");
          string rows = "";
          // A workstation with no shares still gets a section, holding one fixed row.
          if (workstation.Shares == null || workstation.Shares.Length == 0)
          {
            rows += 儺.冾.循("") + l.冼.徝(儺.冾.循("")) + 儺.冾.循("");
          }
          else
          {
            for (int shareIndex = 0; shareIndex < workstation.Shares.Length; ++shareIndex)
            {
              // Each share is a separated list of key/value pairs; null or empty entries are
              // skipped, and so is any entry whose marker field, lowercased, matches the fixed
              // value.
              if (workstation.Shares[shareIndex] != null && workstation.Shares[shareIndex].Length != 0)
              {
                string skipValue = Tools.GetValueFromSprList(workstation.Shares[shareIndex], 儺.冾.循(""), '\n');
                if (string.IsNullOrEmpty(skipValue) || !(skipValue.ToLower() == 儺.冾.循("")))
                {
                  string shareName = Tools.GetValueFromSprList(workstation.Shares[shareIndex], 儺.冾.循(""), 儺.冾.循(""));
                  string sharePath = Tools.GetValueFromSprList(workstation.Shares[shareIndex], 儺.冾.循(""), 儺.冾.循(""));
                  string shareType = Tools.GetValueFromSprList(workstation.Shares[shareIndex], 儺.冾.循(""), 儺.冾.循(""));
                  string shareDescription = Tools.GetValueFromSprList(workstation.Shares[shareIndex], 儺.冾.循(""), 儺.冾.循(""));
                  // This value is non-null, so every row gets the image cell.
                  string shareImage = 儺.冾.循("");
                  if (shareName != null && shareName.Length != 0)
                  {
                    shareName = Report.HtmlEncode(shareName);
                    sharePath = Report.HtmlEncode(sharePath);
                    shareDescription = Report.HtmlEncode(shareDescription);
                    string typeKey = shareType;
                    int typeIndex;
                    if (typeKey != null)
                    {
                      if (WorkstationShareReport.shareTypeIndices == null)
                      {
                        WorkstationShareReport.shareTypeIndices = new Dictionary<string, int>(8)
                        {
                          {
                            儺.冾.循(""),
                            0
                          },
                          {
                            儺.冾.循(""),
                            1
                          },
                          {
                            儺.冾.循(""),
                            2
                          },
                          {
                            儺.冾.循(""),
                            3
                          },
                          {
                            儺.冾.循(""),
                            4
                          },
                          {
                            儺.冾.循(""),
                            5
                          },
                          {
                            儺.冾.循(""),
                            6
                          },
                          {
                            儺.冾.循(""),
                            7
                          }
                        };
                      }
                      // Keys missing from the table keep their raw value as the displayed type.
                      if (WorkstationShareReport.shareTypeIndices.TryGetValue(typeKey, out typeIndex))
                      {
                        switch (typeIndex)
                        {
                          case 0:
                            shareType = 儺.冾.循("");
                            break;
                          case 1:
                            shareType = 儺.冾.循("");
                            break;
                          case 2:
                            shareType = 儺.冾.循("");
                            break;
                          case 3:
                            shareType = 儺.冾.循("");
                            break;
                          case 4:
                            shareType = 儺.冾.循("");
                            break;
                          case 5:
                            shareType = 儺.冾.循("");
                            break;
                          case 6:
                            shareType = 儺.冾.循("");
                            break;
                          case 7:
                            shareType = 儺.冾.循("");
                            break;
                        }
                      }
                    }
                    shareType = Report.HtmlEncode(shareType);
                    if (shareName.Length > 0)
                      rows = rows + 儺.冾.循("") + (shareImage != null ? 儺.冾.循("") + shareImage + 儺.冾.循("") : "") + 儺.冾.循("") + shareName + 儺.冾.循("") + sharePath + 儺.冾.循("") + shareType + 儺.冾.循("") + shareDescription + 儺.冾.循("");
                  }
                }
              }
            }
          }
          // Fills the section template's placeholder with the rows built above.
          string sectionHtml = section.Replace(儺.冾.循(""), rows);
          report = report + sectionHtml;
        }
      }
      // Fixed markup ends the sections, then embedded resources follow.
      string html = report + 儺.冾.循("");
      // Each named image is loaded, scaled to its own size, saved as BMP and base64-encoded; any
      // exception leaves buffer null, and that image is left out.
      foreach (string imageName in new string[1]
      {
        儺.冾.循("")
      })
      {
        string imageBase64 = null;
        byte[] buffer = null;
        try
        {
          MemoryStream memoryStream = new MemoryStream();
          Image sourceImage = l.冼.徘(imageName + 儺.冾.循(""));
          Image scaledImage = Tools.ScaleImage(sourceImage.Width, sourceImage.Height, sourceImage);
          scaledImage.Save(memoryStream, ImageFormat.Bmp);
          buffer = new byte[memoryStream.Length];
          // Save leaves the stream position at the end, so without this seek Read would copy no
          // bytes.
          memoryStream.Seek(0L, SeekOrigin.Begin);
          memoryStream.Read(buffer, 0, (int) memoryStream.Length);
          memoryStream.Close();
        }
        catch
        {
        }
        if (buffer != null)
          imageBase64 = Convert.ToBase64String(buffer);
        if (imageBase64 != null)
          html = html + 儺.冾.循("") + imageName + 儺.冾.循("") + imageBase64 + 儺.冾.循("");
      }
      // Two more resource blobs follow the same rule: each is appended as base64 only when it
      // loads without an exception and is not null.
      string dataBase64 = null;
      try
      {
        byte[] buffer = l.冼.徙(儺.冾.循(""));
        if (buffer != null)
          dataBase64 = Convert.ToBase64String(buffer);
      }
      catch
      {
      }
      if (dataBase64 != null)
        html = html + 儺.冾.循("") + dataBase64 + 儺.冾.循("");
      string extraBase64 = null;
      try
      {
        byte[] buffer = l.冼.徛(儺.冾.循(""));
        if (buffer != null)
          extraBase64 = Convert.ToBase64String(buffer);
      }
      catch
      {
      }
      if (extraBase64 != null)
        html = html + 儺.冾.循("") + extraBase64 + 儺.冾.循("");
      // Fixed closing markup ends the report.
      string result = html + 儺.冾.循("");
      return result;
    }

    /// <summary>
    /// RefreshShares reports a failed share query only while this holds 1.
    /// </summary>
    private float failureProgress = 1f;

    /// <summary>
    /// Sends Connecting first and stops at once if the callback cancels or the connection returns
    /// null; a null connection reports nothing here. A successful query merges the new shares into
    /// the cached ones and reports success at full progress.
    /// </summary>
    private void RefreshShares(IWorkstation workstation, WSReportPlugin.ProgressHandle progressHandle)
    {
      bool cancel = false;
      progressHandle?.Invoke(this, workstation, ProgressState.Connecting, this.refreshProgress, l.冼.徝(儺.冾.循("")), out cancel);
      if (cancel)
        return;
      ManagementScopeEx scope = WMICommon.ConnectToWMI((Control) null, workstation.DnsName);
      if (scope == null)
        return;
      string[] shares = null;
      string errMsg = null;
      if (WMIShare.GetShares(scope, out shares, out errMsg, (WMICommon.ProgressHandle) null, (object) null, workstation))
      {
        // Passing the existing array to MergeList makes the result depend on the cached list as
        // well as on the fresh query.
        workstation.Shares = WMIShare.MergeList(workstation.Shares, shares, false);
        progressHandle?.Invoke(this, workstation, ProgressState.SuccessfullyRefreshed, 1f, l.冼.徝(儺.冾.循("")), out cancel);
      }
      else
      {
        // A failed query is reported only when a callback exists and the failure gate is at 1.
        if (progressHandle == null || this.failureProgress != 1f)
          return;
        progressHandle(this, workstation, ProgressState.RefreshingFailed, 1f, errMsg, out cancel);
      }
    }
  }
}
