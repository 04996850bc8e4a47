using System;
using System.Management;
using System.ComponentModel;
namespace WorkTracer.Windows.WMI{public class WMIService{private static string StartModeToString(WMIService.StartMode mode){WMIService.StartMode value=mode;switch(value){
case WMIService.StartMode.Boot:return 儼.刉.漢("");
case WMIService.StartMode.System:return 儼.刉.漢("");
case WMIService.StartMode.Automatic:return 儼.刉.漢("");
case WMIService.StartMode.Manual:return 儼.刉.漢("");
case WMIService.StartMode.Disabled:return 儼.刉.漢("");
default:return null;}}private static string CommandToMethodName(WMIService.ServiceCommands command){WMIService.ServiceCommands value=command;switch(
value){case WMIService.ServiceCommands.StartService:return 儼.刉.漢("");
case WMIService.ServiceCommands.StopService:return 儼.刉.漢("");
case WMIService.ServiceCommands.PauseService:return 儼.刉.漢("");
case WMIService.ServiceCommands.ResumeService:return 儼.刉.漢("");
case WMIService.ServiceCommands.InterrogateService:return 儼.刉.漢("");
case WMIService.ServiceCommands.UserControlService:return 儼.刉.漢("");
case WMIService.ServiceCommands.Create:return 儼.刉.漢("");
case WMIService.ServiceCommands.Change:return 儼.刉.漢("");
case WMIService.ServiceCommands.ChangeStartMode:return 儼.刉.漢("");
case WMIService.ServiceCommands.Delete:return 儼.刉.漢("");
default:return null;}}private static string EscapeWql(string value){if(value==null){return null;}return value.Replace("\\","\\\\").Replace("'","\\'").Replace("\"","\\\"");}
public static bool GetServiceProperty(ManagementScopeEx scope,string serviceName,out string properties,out string error)
{error=null;properties=null;if(scope==null){return false;}SelectQuery query;try{query=new SelectQuery(儼.刉.漢("")+EscapeWql(serviceName)+儼.刉.漢(""));ManagementObjectSearcher searcher=null;
searcher=new ManagementObjectSearcher(scope,query);if(searcher==null){return false;}string[] lines=null;try{foreach(ManagementObject service in searcher.Get()){if(service.Properties.Count<=0){break;
}lines=new string[service.Properties.Count];int count=0;foreach(PropertyData property in service.Properties){var nameLength=property.Name.Length;if(property.Value!=null&&(property.Value.GetType()!=typeof(byte[
])&&property.Value.GetType()!=typeof(ushort[]))&&(property.Value.GetType()!=typeof(uint[])&&property.Value.GetType()!=typeof(string[]))){if(property.Value.ToString().Length>0){
lines[count]=property.Name+儼.刉.漢("")+property.Value.ToString();count++;}}}break;}if(lines!=null){properties="";for(int index=0;index<lines.Length;index++){if(lines[index]!=null&&lines[index].Length>0){string line=lines[index];
FastString.Replace(line,'\n',' ');FastString.Replace(line,'\r',' ');properties+=line+儼.刉.漢("");}}return true;}return false;}finally{searcher.Dispose();}}catch(Exception ex){if(ex.InnerException!=
null){error=ex.InnerException.Message;}else{error=ex.Message;}}return false;}public static bool CommandToService(ManagementScopeEx scope,string serviceName,WMIService.ServiceCommands command,out string error)
{return CommandToService(scope,serviceName,command,null,out error);}public static bool CommandToService(ManagementScopeEx scope,string serviceName,WMIService.ServiceCommands command,object[] arguments,out string error)
{error=null;if(scope==null){return false;}SelectQuery query;try{query=new SelectQuery(儼.刉.漢("")+EscapeWql(serviceName)+儼.刉.漢(""));ManagementObjectSearcher searcher=null;searcher=new ManagementObjectSearcher(scope,
query);if(searcher==null){return false;}uint result;try{foreach(ManagementObject service in searcher.Get()){result=(uint)service.InvokeMethod(CommandToMethodName(command),arguments);if(result==0){return true;}error=儼.刉.漢("")+result.ToString();
switch(result){case 0:error=儼.刉.漢("");break;case 1:error=儼.刉.漢("");break;case 2:error=儼.刉.漢("");break;case 3:error=儼.刉.漢("");break;case 4:error=儼.刉.漢("");
break;case 5:error=儼.刉.漢("");break;case 6:error=儼.刉.漢("");break;case 7:error=儼.刉.漢("");break;case 8:error=儼.刉.漢("");break;case 9:error=儼.刉.漢("");break;
case 10:error=儼.刉.漢("");break;case 11:error=儼.刉.漢("");break;case 12:error=儼.刉.漢("");break;case 13:error=儼.刉.漢("");break;case 14:error=儼.刉.漢("");break;
case 15:error=儼.刉.漢("");break;case 16:error=儼.刉.漢("");break;case 17:error=儼.刉.漢("");break;case 18:error=儼.刉.漢("");break;case 19:error=儼.刉.漢("");break;
case 20:error=儼.刉.漢("");break;case 21:error=儼.刉.漢("");break;case 22:error=儼.刉.漢("");break;case 23:error=儼.刉.漢("");break;case 24:error=儼.刉.漢("");break;
default:error=new Win32Exception((int)result).Message;break;}return false;}}finally{searcher.Dispose();}return false;}catch(Exception ex){if(ex.InnerException!=
null){error=ex.InnerException.Message;}else{error=ex.Message;}}return false;}public static bool SetServiceStartMode(ManagementScopeEx scope,string serviceName,WMIService.StartMode mode,out string error)
{error=null;if(scope==null){return false;}SelectQuery query;try{query=new SelectQuery(儼.刉.漢("")+EscapeWql(serviceName)+儼.刉.漢(""));ManagementObjectSearcher searcher=null;searcher=new ManagementObjectSearcher(scope,
query);if(searcher==null){return false;}uint result;try{foreach(ManagementObject service in searcher.Get()){result=(uint)service.InvokeMethod(儼.刉.漢(""),new object[]{StartModeToString(mode)});if(result==0){return true;
}error=儼.刉.漢("")+result.ToString();switch(result){case 0:error=儼.刉.漢("");break;case 1:error=儼.刉.漢("");break;case 2:error=儼.刉.漢("");break;case 3:error=儼.刉.漢("");
break;case 4:error=儼.刉.漢("");break;case 5:error=儼.刉.漢("");break;case 6:error=儼.刉.漢("");break;case 7:error=儼.刉.漢("");break;case 8:error=儼.刉.漢("");break;
case 9:error=儼.刉.漢("");break;case 10:error=儼.刉.漢("");break;case 11:error=儼.刉.漢("");break;case 12:error=儼.刉.漢("");break;case 13:error=儼.刉.漢("");break;
case 14:error=儼.刉.漢("");break;case 15:error=儼.刉.漢("");break;case 16:error=儼.刉.漢("");break;case 17:error=儼.刉.漢("");break;case 18:error=儼.刉.漢("");break;
case 19:error=儼.刉.漢("");break;case 20:error=儼.刉.漢("");break;case 21:error=儼.刉.漢("");break;case 22:error=儼.刉.漢("");break;case 23:error=儼.刉.漢("");break;
case 24:error=儼.刉.漢("");break;default:error=new Win32Exception((int)result).Message;break;}return false;}}finally{searcher.Dispose();}return false;}catch(Exception ex)
{if(ex.InnerException!=null){error=ex.InnerException.Message;}else{error=ex.Message;}}return false;}public static string[] MergeList(string[] source,string[] target,bool flag)
{return WMICommon.MergeList(new string[]{儼.刉.漢(""),儼.刉.漢(""),儼.刉.漢("")},source,target,flag,儼.刉.漢(""),Tools.毳(儼.刉.漢("")),Tools.毳(儼.刉.漢("")));
}public enum ServiceCommands{StartService,StopService,PauseService,ResumeService,InterrogateService,UserControlService,Create,Change,ChangeStartMode,
Delete,}public enum StartMode : int{Boot,System,Automatic,Manual,Disabled,}}}
