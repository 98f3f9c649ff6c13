/*
 * Defines the data shapes exchanged with the admin API. A CgpResponse is read as the HTTP body.
 * Its Record string is then deserialized a second time into one of these types, or a list of them,
 * when the code matches the one the caller expects.
 */
using System.Collections.Generic;

namespace PrisaVia
{
    /// <summary>
    /// The admin API's answer: Code tells success or failure, Record holds the JSON of the models.
    /// </summary>
    public class CgpResponse
    {
        public string Code { get; set; }
        /// <summary>
        /// Record is itself JSON text. It is parsed with JsonSerializer's default options, which
        /// match property names case-sensitively. Its field names must therefore equal these
        /// property names exactly, including odd ones such as Sbcvmdeviceid.
        /// </summary>
        public string Record { get; set; }
    }

    public class User
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
    }

    public class Suncenter
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Company
    {
        public string Name { get; set; }
        public string CompanyStatus { get; set; }
    }

    public class Sbc
    {
        public string DeviceId { get; set; }
    }

    public class Sunbed
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int RoomNumber { get; set; }
        public string SunBedTypeName { get; set; }
        /// <summary>
        /// This is the device id of the board mapped to this sunbed. SbcService.AddMapping and
        /// RemoveMapping change the mapping by device id.
        /// </summary>
        public string SbcDeviceId { get; set; }
        public int SunCenterId { get; set; }
        public bool IsAddingMapping { get; set; }
        public bool IsRemovingMapping { get; set; }
    }

    public class SbcVm
    {
        public string DeviceId { get; set; }
    }

    public class VendingMachine
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// This is the device id of the SbcVm board linked to this machine. It is changed through
        /// SbcVmService.UpdateSbcVmConnection.
        /// </summary>
        public string Sbcvmdeviceid { get; set; }
        public string Status { get; set; }
        public bool IsMappingView { get; set; }
        public bool IsUpdateing { get; set; }
    }

    public class SbcFirmware
    {
        /// <summary>
        /// SbcFirmwarePage renders Id as the value of each firmware option and sends the chosen one
        /// to SetFirmware.
        /// </summary>
        public int Id { get; set; }
        public string VersionString { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
    }

    /// <summary>
    /// RowColumn holds a slot's position as one string. ItemTypeId is an int id of the kind
    /// VmItemTypes keys its dictionary by.
    /// </summary>
    public class VmItemTypeSlot
    {
        public string RowColumn { get; set; }
        public int ItemTypeId { get; set; }
    }

    /// <summary>
    /// The products a vending machine slot can hold, by item type id.
    /// </summary>
    public class VmItemTypes
    {
        public Dictionary<int, string> ItemTypes { get; set; }
    }
}
