/*
 * Fetches a deployment manifest over HTTP into a local directory, reads from it the path of a
 * second manifest, downloads that one, and then downloads every file it lists. Download runs the
 * whole chain: ParseManifestFile reads the first XML, and ParseTargetManifestFile fills
 * m_fileList, which DownloadFiles then walks. CheckForDetailedUpdate stops after the first
 * manifest and only reports versions. Both public methods return false with the failure in
 * strError. On success, strError holds a readable report rather than null. Progress goes to
 * subscribers as a fraction from 0 to 1, and -1 signals the end.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.IO;

namespace Torbetra.Web
{
    public class AppDownloader
    {
        public delegate void ProgressHandle(float progress,string comment);
        /// <summary>
        /// Raised through OnProgress, which does nothing while no handler is attached, so callers
        /// need not subscribe.
        /// </summary>
        public event ProgressHandle Progress;
        void OnProgress(float progress,string comment)
        {
            if (Progress == null)
                return;
            Progress(progress, comment);
        }



        /// <summary>
        /// Relative paths filled by ParseTargetManifestFile and consumed by DownloadFiles and
        /// Download's report, so the parse must run before the download within each Download call.
        /// </summary>
        List<string> m_fileList = new List<string>();

        /// <summary>
        /// Server base URL, joined to relative paths with "/".
        /// </summary>
        string m_basePath;
        /// <summary>
        /// Name of the first manifest both on the server and in m_localDir.
        /// </summary>
        string m_appExeFileName;
        /// <summary>
        /// Local root that every download must stay inside.
        /// </summary>
        string m_localDir;

        public AppDownloader(string ApplicationUri, string ApplicationFileName
            , string TargetDirectory)
        {
            m_basePath = ApplicationUri;
            m_appExeFileName = ApplicationFileName;
            m_localDir = TargetDirectory;
        }

        /// <summary>
        /// Progress moves 0 → 0.005 → 0.01 → 0.02 during the manifests, then up to 1 across the
        /// file list. The finally block always ends with -1, including on early returns.
        /// </summary>
        public bool Download(out string strError)
        {

            strError = null;

            try
            {

                OnProgress(0.0F, "");

                if (string.IsNullOrEmpty(m_basePath)
                    || string.IsNullOrEmpty(m_appExeFileName)
                    || string.IsNullOrEmpty(m_localDir))
                {
                    strError = "参数为空，无法完成操作";
                    return false;
                }


                WebClient webclient = new WebClient();

                // 参数
                string localManifestFileName = m_localDir + "\\" + m_appExeFileName;

                // The first manifest is saved directly under m_localDir with the same name it has
                // on the server.
                OnProgress(0.005F, m_appExeFileName);

                // 下载清单文件
                try
                {
                    webclient.DownloadFile(m_basePath + "/" + m_appExeFileName,
                        localManifestFileName);
                }
                catch (Exception ex)
                {
                    strError = ex.ToString();
                    return false;
                }


                OnProgress(0.01F, m_appExeFileName);

                // Receives ParseManifestFile's second output, the minimumRequiredVersion
                // attribute, and is reported under that label below.
                string entryPoint;
                string availableVersion;
                string manifestFullPath;
                bool mapFileExtensions;

                // A false result leaves strError set by the parser. Missing elements are not
                // failures; they just leave the outputs null.
                if (ParseManifestFile(localManifestFileName,
                    out availableVersion,
                    out entryPoint,
                    out manifestFullPath,
                    out mapFileExtensions,
                    out strError) == false)
                    return false;


                // 显示结果
                strError += "可用版本：" + availableVersion + "\r\n";
                strError += "主文档：" + entryPoint + "\r\n";
                strError += "清单文件：" + manifestFullPath + "\r\n";

                // For an entry point like "WorkPlace/WorkPlace.application" this yields
                // "WorkPlace". For a bare file name it is empty, so the files are placed directly
                // under m_localDir.
                string manifestLocalDirectory = System.IO.Path.GetDirectoryName(manifestFullPath);

                string manifestFileSource = localManifestFileName;

                // 清单文件本身总要从服务器下载
                string manifestServerPath;
                try
                {
                    OnProgress(0.01F, manifestFullPath);

                    // Rejects entry points that resolve outside m_localDir, such as ones climbing
                    // with "..", before any directory is created or file written.
                    if (IsInsideLocalDir(manifestFullPath) == false)
                    {
                        strError = "清单文件路径不合法：" + manifestFullPath;
                        return false;
                    }

                    // 事先建立子目录
                    System.IO.Directory.CreateDirectory(m_localDir + "\\" + manifestLocalDirectory);


                    // 服务器文件名要适当修改
                    manifestServerPath = m_basePath + "/" + manifestFullPath;
                    // Backslashes from local-style paths become URL separators, e.g. base +
                    // "/WorkPlace\\x.application" becomes base + "/WorkPlace/x.application".
                    manifestServerPath = manifestServerPath.Replace("\\", "/");


                    webclient.DownloadFile(manifestServerPath,
                        m_localDir + "\\" + manifestFullPath);

                    OnProgress(0.02F, manifestFullPath);
                }
                catch (Exception ex)
                {
                    strError = ex.ToString();
                    return false;
                }

                string manifestFullPathTarget = m_localDir + "\\" + manifestFullPath;

                // 分析该文件并获得需要下载的文件名
                string entryPointManifestFile;
                // Fills m_fileList with paths prefixed by manifestLocalDirectory, so they are
                // relative to m_localDir rather than to the second manifest.
                if (ParseTargetManifestFile(manifestFullPathTarget,
                    manifestLocalDirectory,
                    out entryPointManifestFile,
                    out strError) == false)
                {
                    return false;
                }
                strError += "\r\n===映法文件===" + entryPointManifestFile + "\r\n";

                strError += "\r\n";
                foreach (string fileName in m_fileList)
                {
                    strError += fileName + "\r\n";
                }

                // 下载每一个文件
                if (DownloadFiles(mapFileExtensions,
                    webclient,
                    ref strError) == false)
                    return false;


                return true;
            }

            finally
            {
                OnProgress(-1.0F, "");
            }
        }



        /// <summary>
        /// Downloads the first manifest again each call, overwriting the local copy, and returns
        /// its two version attributes without touching m_fileList or raising progress.
        /// </summary>
        public bool CheckForDetailedUpdate(out string s_availableVersion,
            out string s_minimumRequiredVersion,
            out string strError)
        {
            strError = null;
            s_minimumRequiredVersion = null;
            s_availableVersion = null;

            if (string.IsNullOrEmpty(m_basePath)
                || string.IsNullOrEmpty(m_appExeFileName)
                || string.IsNullOrEmpty(m_localDir))
            {
                strError = "参数为空，无法完成操作";
                return false;
            }


            WebClient webclient = new WebClient();

            // 参数
            string localManifestFileName = m_localDir + "\\" + m_appExeFileName;

            // 下载清单文件
            try
            {
                webclient.DownloadFile(m_basePath + "/" + m_appExeFileName,
                    localManifestFileName);
            }
            catch (Exception ex)
            {
                strError = ex.ToString();
                return false;
            }

            string manifestFullPath = null;
            bool mapFileExtensions = false;
            if (ParseManifestFile(localManifestFileName,
                out s_availableVersion,
                out s_minimumRequiredVersion,
                out manifestFullPath,
                out mapFileExtensions,
                out strError) == false)
                return false;


            // 显示结果
            strError += "最新版本：" + s_availableVersion + "\r\n";
            strError += "最低所需版本：" + s_minimumRequiredVersion + "\r\n";

            return true;
        }


        // 分析来自服务器的版本清单文件
        // return:
        //      false   出错
        //      true    成功。返回有关信息
        bool ParseManifestFile(string file_name,
            out string AvailableVersion,
            out string minimumRequiredVersion,
            out string ManifestPath,
            out bool mapFileExtensions,
            out string strError)
        {
            bool bRet = true;

            minimumRequiredVersion = null;
            AvailableVersion = null;
            ManifestPath = null;
            mapFileExtensions = false;
            strError = null;

            // 解析XML，从中获得若干参数
            try
            {

                XmlDocument dom = new XmlDocument();
                // Clearing the resolver stops the loader from fetching external DTDs or entities
                // referenced by the downloaded XML.
                dom.XmlResolver = null;
                dom.Load(file_name);

                // 可用版本
                XmlNodeList version_list = dom.GetElementsByTagName("assemblyIdentity");
                if (version_list.Count > 0
                    && version_list[0].Attributes["version"] != null)
                    AvailableVersion = version_list[0].Attributes["version"].InnerText;  // 不带.0似乎也可


                // 所需最小版本
                XmlNodeList mapfile_list = dom.GetElementsByTagName("application");
                if (mapfile_list.Count > 0)
                {
                    if (mapfile_list[0].Attributes["minimumRequiredVersion"] != null)
                        minimumRequiredVersion = mapfile_list[0].Attributes["minimumRequiredVersion"].InnerText;  // 不带.0似乎也可
                    // Any casing of "on" enables the ".deploy" suffix in DownloadFiles. Any other
                    // value or a missing attribute leaves it off.
                    if (mapfile_list[0].Attributes["mapFileExtensions"] != null
                       && mapfile_list[0].Attributes["mapFileExtensions"].InnerText.ToLower() == "on")
                        mapFileExtensions = true;
                }


                // 入口文件名和子文件名
                XmlNodeList fileAssociation_list = dom.GetElementsByTagName("fileAssociation");
                if (fileAssociation_list.Count > 0)
                {

                    XmlNode file_node = fileAssociation_list[0];
                    // Looks for a child element of fileAssociation, not an attribute. Without it
                    // ManifestPath stays null while the method still returns true.
                    XmlNode defaultFileAssociation_node = file_node["defaultFileAssociation"];

                    // 案例1：为“AcessoryRptBillManager.application”
                    // 案例2：为“WorkPlace/WorkPlace.application”
                    if (defaultFileAssociation_node != null
                       && defaultFileAssociation_node.Attributes["entryPoint"] != null)
                        ManifestPath = defaultFileAssociation_node.Attributes["entryPoint"].InnerText;

                }
            }
            catch (Exception ex)
            {
                strError = ex.ToString();
                bRet = false;
            }

            return bRet;
        }

        // 分析 .application 路径所指定的 xml 文件
        bool ParseTargetManifestFile(string manifestFullPath,
           string manifisestLocalDirectory,
           out string entryPoint,
           out string strError)
        {
            bool bRet = true;

            strError = null;
            entryPoint = null;

            // The trailing backslash makes the prefix join directly, e.g. "WorkPlace" + "a.dll"
            // gives "WorkPlace\\a.dll". An empty directory adds nothing.
            if (string.IsNullOrEmpty(manifisestLocalDirectory) == false)
                manifisestLocalDirectory += "\\";

            try
            {
                // 案例1：为“AcessoryRptBillManager.application”

                m_fileList.Clear();

                XmlDocument dom = new XmlDocument();
                dom.XmlResolver = null;
                dom.Load(manifestFullPath);

                XmlNodeList assemblyIdentity_list = dom.GetElementsByTagName("assemblyIdentity");
                if (assemblyIdentity_list.Count > 0)
                {

                    XmlNode assemblyIdentity_node = assemblyIdentity_list[0];
                    // Reads the entryPoint child of assemblyIdentity. Its configFile attribute, if
                    // non-empty, becomes the first list entry ahead of all file elements.
                    XmlNode assembly_node = assemblyIdentity_node["entryPoint"];
                    if (assembly_node != null
                       && assembly_node.Attributes["configFile"] != null)
                    {
                        entryPoint = assembly_node.Attributes["configFile"].InnerText;
                        if (string.IsNullOrEmpty(entryPoint) == false)
                        {
                            entryPoint = manifisestLocalDirectory + entryPoint;
                            m_fileList.Add(entryPoint);
                        }
                    }
                }

                // 枚举每个 file 元素
                XmlNodeList file_list = dom.GetElementsByTagName("file");
                foreach (XmlNode file_node in file_list)
                {
                    if (file_node.Attributes["name"] != null)
                    {
                        string fileName = file_node.Attributes["name"].InnerText;
                        if (string.IsNullOrEmpty(fileName) == false)
                            m_fileList.Add(manifisestLocalDirectory + fileName);
                    }
                }

            }
            catch (Exception ex)
            {
                bRet = false;
                strError = ex.ToString();
            }


            return bRet;
        }


        // 下载文件
        bool DownloadFiles(bool mapFileExtensions,
            WebClient wc,
            ref string strError)
        {
            bool bRet = true;

            try
            {
                int i = 0;
                foreach (string fileName in m_fileList)
                {
                    string strFileName = fileName;
                    // The suffix affects only the server name and the containment check; the local
                    // file keeps the listed name.
                    if (mapFileExtensions)
                        strFileName += ".deploy";

                    i++;



                    // Spreads the remaining 98% evenly over the files. With 4 files, the first
                    // gives (2 + 98*1/4)/100 = 0.265 and the last gives exactly 1.0. An empty list
                    // never reaches this division.
                    OnProgress((2F + 98F * i / m_fileList.Count) / 100F, fileName);

                    if (IsInsideLocalDir(strFileName) == false)
                    {
                        strError += "文件路径不合法：" + strFileName + "\r\n";
                        return false;
                    }

                    // 事先建立子目录
                    string fileDirectory = System.IO.Path.GetDirectoryName(strFileName);
                    if (string.IsNullOrEmpty(fileDirectory) == false)
                    {
                        fileDirectory = m_localDir + "\\" + fileDirectory;
                        System.IO.Directory.CreateDirectory(fileDirectory);
                    }
                    else
                        fileDirectory = m_localDir;

                    string strServerFileName = m_basePath + "/" + strFileName;
                    strServerFileName = strServerFileName.Replace("\\", "/");

                    // Uses the unsuffixed name. With mapping on, "WorkPlace\\a.dll" is fetched
                    // from base/WorkPlace/a.dll.deploy and saved as m_localDir\\WorkPlace/a.dll.
                    string strLocalTargetPath = fileDirectory + "/" + System.IO.Path.GetFileName(fileName);

                    wc.DownloadFile(strServerFileName,
                        strLocalTargetPath);
                }
            }
            catch (Exception ex)
            {
                strError += ex.ToString();
                bRet = false;
            }

            return bRet;
        }

        // 判断相对路径是否位于本地目录之内
        bool IsInsideLocalDir(string relativePath)
        {
            // The root always ends in exactly one separator, so a sibling like "C:\\app2" cannot
            // pass as inside "C:\\app".
            string root = Path.GetFullPath(m_localDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments. A rooted relativePath replaces m_localDir in
            // Combine, so it passes only if it already lies under the root.
            string target = Path.GetFullPath(Path.Combine(m_localDir, relativePath));
            // For m_localDir "C:\\app", "sub\\a.dll" is accepted and "..\\x" (resolving to
            // "C:\\x") is rejected. An empty path resolves to "C:\\app" with no trailing separator
            // and is also rejected.
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
