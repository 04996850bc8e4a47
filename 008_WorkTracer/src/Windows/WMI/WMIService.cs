/*
 * Manages Windows services through WMI by querying Win32_Service for one service name within a
 * given ManagementScopeEx. GetServiceProperty turns the first matching instance into "Name=Value"
 * text, while CommandToService and SetServiceStartMode invoke a Win32_Service method on it and
 * turn a nonzero return code into a message. Each method answers with a bool plus an out error,
 * and a null scope gives false with no error.
 */
using System;
using System.Management;
using System.ComponentModel;
namespace WorkTracer.Windows.WMI{public class WMIService{private static string StartModeToString(WMIService.StartMode mode){return WMIDriver.getStartModeString((WMIDriver.StartMode)(int)mode);}private static string CommandToMethodName(WMIService.ServiceCommands command){return WMIDriver.getStringOfCommand((WMIDriver.ServiceCommands)(int)command);}private static string EscapeWql(string value){if(value==null){return null;}return value.Replace("\\","\\\\").Replace("'","\\'").Replace("\"","\\\"");}
/// <summary>
/// The name goes into a WQL literal after EscapeWql puts a backslash before each backslash, single
/// quote and double quote, so a'b becomes a\'b.
/// </summary>
public static bool GetServiceProperty(ManagementScopeEx scope,string serviceName,out string properties,out string error)
{error=null;properties=null;if(scope==null){return false;}SelectQuery query;try{query=new SelectQuery("Select * from Win32_Service Where Name = '"+EscapeWql(serviceName)+"'");ManagementObjectSearcher searcher=null;
// The loop breaks after the first instance, and if that instance has no properties the method
// returns false. The lines array is sized to all properties, so slots for skipped properties stay
// null.
searcher=new ManagementObjectSearcher(scope,query);if(searcher==null){return false;}string[] lines=null;try{foreach(ManagementObject service in searcher.Get()){if(service.Properties.Count<=0){break;
}lines=new string[service.Properties.Count];int count=0;foreach(PropertyData property in service.Properties){var nameLength=property.Name.Length;if(property.Value!=null&&(property.Value.GetType()!=typeof(byte[
])&&property.Value.GetType()!=typeof(ushort[]))&&(property.Value.GetType()!=typeof(uint[])&&property.Value.GetType()!=typeof(string[]))){if(property.Value.ToString().Length>0){
// A property is kept only when its value is non-null, is not one of the four array types tested,
// and has non-empty text. For example, a Name of Spooler becomes "Name=Spooler".
lines[count]=property.Name+"="+property.Value.ToString();count++;}}}break;}if(lines!=null){properties="";for(int index=0;index<lines.Length;index++){if(lines[index]!=null&&lines[index].Length>0){string line=lines[index];
// Null slots are skipped and each kept entry ends with a newline. If every property was filtered
// out, properties is an empty string but the method still returns true.
FastString.Replace(line,'\n',' ');FastString.Replace(line,'\r',' ');properties+=line+"\n";}}return true;}return false;}finally{searcher.Dispose();}}catch(Exception ex){if(ex.InnerException!=
null){error=ex.InnerException.Message;}else{error=ex.Message;}}return false;}public static bool CommandToService(ManagementScopeEx scope,string serviceName,WMIService.ServiceCommands command,out string error)
{return CommandToService(scope,serviceName,command,null,out error);}public static bool CommandToService(ManagementScopeEx scope,string serviceName,WMIService.ServiceCommands command,object[] arguments,out string error)
{error=null;if(scope==null){return false;}SelectQuery query;try{query=new SelectQuery("Select * from Win32_Service Where Name = '"+EscapeWql(serviceName)+"'");ManagementObjectSearcher searcher=null;searcher=new ManagementObjectSearcher(scope,
query);if(searcher==null){return false;}uint result;try{foreach(ManagementObject service in searcher.Get()){result=(uint)service.InvokeMethod(CommandToMethodName(command),arguments);if(result==0){return true;}error="ReturnValue="+result.ToString();
// The return value is cast straight to uint, so a missing or differently typed value throws into
// the catch. Codes 1 to 24 get fixed text, which replaces the ReturnValue text.
switch(result){case 0:error="Successful Completion";break;case 1:error="Not Supported";break;case 2:error="Access Denied";break;case 3:error="Dependent Services Running";break;case 4:error="Invalid Service Control";
break;case 5:error="Service Cannot Accept Control";break;case 6:error="Service Not Active";break;case 7:error="Service Request Timeout";break;case 8:error="Unknown Failure";break;case 9:error="Path Not Found";break;
case 10:error="Service Already Running";break;case 11:error="Service Database Locked";break;case 12:error="Service Dependency Deleted";break;case 13:error="Service Dependency Failure";break;case 14:error="Service Disabled Service";break;
case 15:error="Service Logon Failed";break;case 16:error="Service Marked For Deletion";break;case 17:error="Service No Thread";break;case 18:error="Status Circular Dependency";break;case 19:error="Status Duplicate Name";break;
case 20:error="Status Invalid Name";break;case 21:error="Status Invalid Parameter";break;case 22:error="Status Invalid Service Account";break;case 23:error="Status Service Exists";break;case 24:error="Service Already Paused";break;
// Codes above 24 become a system error message through Win32Exception. If no service matches, the
// loop never runs and the method returns false with error left null.
default:error=new Win32Exception((int)result).Message;break;}return false;}}finally{searcher.Dispose();}return false;}catch(Exception ex){if(ex.InnerException!=
null){error=ex.InnerException.Message;}else{error=ex.Message;}}return false;}public static bool SetServiceStartMode(ManagementScopeEx scope,string serviceName,WMIService.StartMode mode,out string error)
{error=null;if(scope==null){return false;}SelectQuery query;try{query=new SelectQuery("Select * from Win32_Service Where Name = '"+EscapeWql(serviceName)+"'");ManagementObjectSearcher searcher=null;searcher=new ManagementObjectSearcher(scope,
query);if(searcher==null){return false;}uint result;try{foreach(ManagementObject service in searcher.Get()){result=(uint)service.InvokeMethod(CommandToMethodName(WMIService.ServiceCommands.ChangeStartMode),new object[]{StartModeToString(mode)});if(result==0){return true;
}error="ReturnValue="+result.ToString();switch(result){case 0:error="Successful Completion";break;case 1:error="Not Supported";break;case 2:error="Access Denied";break;case 3:error="Dependent Services Running";
// ChangeStartMode is invoked with one argument, the mode text that StartModeToString gets from
// WMIDriver. The code table that follows repeats the one in CommandToService.
break;case 4:error="Invalid Service Control";break;case 5:error="Service Cannot Accept Control";break;case 6:error="Service Not Active";break;case 7:error="Service Request Timeout";break;case 8:error="Unknown Failure";break;
case 9:error="Path Not Found";break;case 10:error="Service Already Running";break;case 11:error="Service Database Locked";break;case 12:error="Service Dependency Deleted";break;case 13:error="Service Dependency Failure";break;
case 14:error="Service Disabled Service";break;case 15:error="Service Logon Failed";break;case 16:error="Service Marked For Deletion";break;case 17:error="Service No Thread";break;case 18:error="Status Circular Dependency";break;
case 19:error="Status Duplicate Name";break;case 20:error="Status Invalid Name";break;case 21:error="Status Invalid Parameter";break;case 22:error="Status Invalid Service Account";break;case 23:error="Status Service Exists";break;
// Any exception from the query or the invocation is reported as false, and the inner exception's
// message is used when there is one.
case 24:error="Service Already Paused";break;default:error=new Win32Exception((int)result).Message;break;}return false;}}finally{searcher.Dispose();}return false;}catch(Exception ex)
{if(ex.InnerException!=null){error=ex.InnerException.Message;}else{error=ex.Message;}}return false;}public static bool GetServices(ManagementScopeEx scope,out string[] list,out string error,WMICommon.ProgressHandle progress,object obj)
{return WMICommon.GetObjectList(scope,"Select * from Win32_Service",out list,out error,progress,obj);}public static string[] MergeList(string[] source,string[] target,bool flag)
{return WMICommon.MergeList(new string[]{儼.刉.漢(""),儼.刉.漢(""),儼.刉.漢("")},source,target,flag,儼.刉.漢(""),Tools.毳(儼.刉.漢("")),Tools.毳(儼.刉.漢("")));
}public enum ServiceCommands{StartService,StopService,PauseService,ResumeService,InterrogateService,UserControlService,Create,Change,ChangeStartMode,
/// <summary>
/// Both enums are cast to WMIDriver's enums by integer value, so their member order must match. For
/// example, Manual is 3 and ChangeStartMode is 8.
/// </summary>
Delete,}public enum StartMode : int{Boot,System,Automatic,Manual,Disabled,}}}
