/*
 * Finds the running program's folder and creation time by lower-casing the command line, cutting
 * it after the ExpansionExecution marker and removing ApplicationArgList, and falls back to the
 * current directory or the current time. IsRequiredExit is a shared stop flag that the WMI
 * routines poll.
 */
using System;
using System.IO;

namespace WorkTracer
{
	/// <summary>
	/// Processのパス周りを整理したもの
	/// </summary>
	public class Process
	{
	    /// <summary>
		/// 現在実行中のアプリケーションのパスを取得します。[末尾に[&quot;\&quot;]を付けない]
		/// </summary>
		public static string ProcessPath 
		{
			get {
				try {
					string path = System.Environment.CommandLine.ToString().ToLower();
					// A marker found at index 0 does not count, so the text is cut only when
					// something comes before it; the cut keeps four characters from where the
					// marker starts.
					if (path.IndexOf(CommonResourceBase.ExpansionExecution) > 0) {
						path = path.Substring(0, path.IndexOf(CommonResourceBase.ExpansionExecution) + 4);
					}
					path = path.Replace(CommonResourceBase.ApplicationArgList, "");
					string path2 = Path.GetDirectoryName(path);
					// GetDirectoryName gives null or an empty string when the path has no folder
					// part, so the current directory is used instead.
					if (path2 == null || path2.Length == 0) {
						path2 = System.IO.Directory.GetCurrentDirectory();
					}
					return path2;
				}catch{
					return System.IO.Directory.GetCurrentDirectory();
				}
			}
		}
		/// <summary>
		/// 現在実行中のアプリケーションの作成日付を取得します。
		/// </summary>
		public static DateTime ProcessFileDateTime 
		{
			get {
				try {
					string path = System.Environment.CommandLine.ToString().ToLower();
					if (path.IndexOf(CommonResourceBase.ExpansionExecution) > 0) {
						path = path.Substring(0, path.IndexOf(CommonResourceBase.ExpansionExecution) + 4);
					}
					path = path.Replace(CommonResourceBase.ApplicationArgList, "");
					FileInfo info = new FileInfo(path);
					return info.CreationTime;
				}catch{
					// Any failure, such as an unusable path, gives the current time instead of a
					// file date.
					return DateTime.Now;
				}
			}
		}
		/// <summary>
		/// 自分自身を終了させるべきかどうかのフラグです。
		/// trueをセットすると処理が中断されます。
		/// </summary>
		public static bool IsRequiredExit = false;
	}
}
