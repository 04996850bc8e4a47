/*
 * Declares the contract for one workstation record. It has a read-only identity, settable
 * descriptive and state fields, and string-array inventories for software, hardware, services,
 * users, disks and more. Values are reachable both as typed properties and through the
 * get_Item/set_Item pair, which take the property name as a string and pass an Object. Update
 * comes in a bare form and in a WMI form that takes a ManagementScopeEx scope, a Type and a
 * WMICommon.ProgressHandle. Temporary settings are read and written by string key through their
 * own pair of methods.
 */
using System.Reflection;
using WorkTracer;
using WorkTracer.Windows;
using WorkTracer.Windows.WMI;

using System;

namespace WorkTracer.Data
{
    /// <summary>
    /// DefaultMemberAttribute names "Item" as the default member, and the only Item members
    /// declared are get_Item and set_Item. Callers going through them get Object back and must cast
    /// to the property's real type.
    /// </summary>
    [DefaultMemberAttribute("Item")]
    public interface IWorkstation
    {
        /// <summary>
        /// ID, Code and Address have only getters, so code holding an IWorkstation cannot change a
        /// workstation's identity through this interface, while every property after Address is
        /// settable.
        /// </summary>
        int ID
        {
            get;
        }

        /// <summary>
        /// The code and the network address a report shows for the workstation.
        /// </summary>
        string Code
        {
            get;
        }

        string Address
        {
            get;
        }

        string DnsName
        {
            get;
            set;
        }

        string DisplayName
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        string IP
        {
            get;
            set;
        }

        bool UsingDynamicIP
        {
            get;
            set;
        }

        string Guid
        {
            get;
            set;
        }

        string ProductID
        {
            get;
            set;
        }

        string ProductKey
        {
            get;
            set;
        }

        string SystemInfo
        {
            get;
            set;
        }

        string OS
        {
            get;
            set;
        }

        string OS_Version
        {
            get;
            set;
        }

        /// <summary>
        /// WorkstationTypeEnum has names that share a value, for example Computer and Workstation
        /// both equal PC. A value read here may therefore match several names.
        /// </summary>
        WorkstationTypeEnum WorkstationType
        {
            get;
            set;
        }

        string OwnerPrincipalName
        {
            get;
            set;
        }

        int OwnerID
        {
            get;
            set;
        }

        string Location
        {
            get;
            set;
        }

        string View3DStyles
        {
            get;
            set;
        }

        WorkstationStateEnum WorkstationState
        {
            get;
            set;
        }

        string RDPConfigure
        {
            get;
            set;
        }

        string LoggedUser
        {
            get;
            set;
        }

        string LastLoggedUser
        {
            get;
            set;
        }

        WorkstationPowerStateEnum WorkstationPowerState
        {
            get;
            set;
        }

        string[] Softwares
        {
            get;
            set;
        }

        string[] Hardwares
        {
            get;
            set;
        }

        string[] Services
        {
            get;
            set;
        }

        string[] Printers
        {
            get;
            set;
        }

        /// <summary>
        /// Registry is a single string, unlike the array-shaped inventory members around it.
        /// </summary>
        string Registry
        {
            get;
            set;
        }

        string[] LocalUsers
        {
            get;
            set;
        }

        string[] LocalGroups
        {
            get;
            set;
        }

        string[] Shares
        {
            get;
            set;
        }

        string[] Sessions
        {
            get;
            set;
        }

        string[] Processes
        {
            get;
            set;
        }

        string[] Drivers
        {
            get;
            set;
        }

        string[] Disks
        {
            get;
            set;
        }

        string[] Network
        {
            get;
            set;
        }

        string[] CustomValues
        {
            get;
            set;
        }

        Boolean IsUpdating
        {
            get;
            set;
        }

        Boolean IsUpdatingAll
        {
            get;
            set;
        }

        Object get_Item(String PropertyName);

        void set_Item(String PropertyName, Object Value);

        /// <summary>
        /// Both Update overloads report their outcome only as a Boolean, so a caller learns of
        /// failure from a false result and not from the signature.
        /// </summary>
        Boolean Update();

        Boolean Update(ManagementScopeEx Scope, Type _class, WorkTracer.Windows.WMI.WMICommon.ProgressHandle pro, object ex);
        Boolean LoadExOne();

        /// <summary>
        /// Temporary settings are keyed by any string and hold Object values, kept apart from the
        /// named properties reached through get_Item.
        /// </summary>
        Object GetTempSettings(String Key);

        void SetTempSettings(String Key, Object Value);
    }
}
