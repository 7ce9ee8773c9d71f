/*
 * Holds a fixed catalogue of system error definitions and exposes each one through ISystemError. A
 * static constructor builds 153 SystemError instances, one per table row, and appends them to a
 * single static list. The Defaults property hands that same list out as an enumerable. Each
 * instance comes from the public constructor, which copies its seven arguments into private fields
 * that only the constructor assigns, and the read-only properties return those fields unchanged.
 * Every row but one has level Ignore, and message texts keep their printf-style placeholders, so
 * filling them in is left to whoever reads the entries.
 */
namespace Bellero.DomainLayer.Models.Alarm
{
    using System.Collections.Generic;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Alarm;

    /// <summary>
    /// Class for SystemError
    /// </summary>
    public sealed class SystemError : ISystemError
    {
        #region fields
        #region static
        /// <summary>
        /// Error code list
        /// </summary>
        private static List<ISystemError> defaults = new List<ISystemError>();
        #endregion static

        /// <summary>
        /// Detail message
        /// </summary>
        private string detailMessage;

        /// <summary>
        /// ErrorCode
        /// </summary>
        private string errorCode;

        /// <summary>
        /// ErrorCode ID
        /// </summary>
        private int id;

        /// <summary>
        /// ErrorLevel
        /// </summary>
        private SystemErrorLevel level;

        /// <summary>
        /// Simple message
        /// </summary>
        private string simpleMessage;

        /// <summary>
        /// Solution
        /// </summary>
        private string solution;

        /// <summary>
        /// ErrorCode type
        /// </summary>
        private SystemErrorType sysErrType;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes static members of the <see cref="SystemError" /> class.
        /// </summary>
        static SystemError()
        {
            // ID, CODE, TYPE{Connection, Communication, HumanMachineInterface}, LEVEL{Notification, Suppress, Ignore}, DETAIL, SIMPLE, SOLUTION
            defaults.Add(new SystemError(1, "SYS01001", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Duplicated IP address.", "Duplicated IP address.", "Please change the IP adress."));
            // Rows are appended in table order, so Defaults enumerates them in exactly this
            // sequence, and Id values rise by one per row until the gap after 134. The detail text
            // keeps the C-style %s placeholder as written. string.Format only recognises {0}-style
            // items, so calling it on this text would leave %s in place; the argument has to be
            // substituted some other way.
            defaults.Add(new SystemError(2, "A1000", SystemErrorType.Communication, SystemErrorLevel.Ignore, "Failed to load the page of %s.", "Failed to load page", "re-transfer from BT"));
            // This row and the next share the same detail message, so DetailMessage alone cannot
            // tell them apart; only the simple message (write versus read) and the error code
            // differ.
            defaults.Add(new SystemError(3, "A1001", SystemErrorType.Communication, SystemErrorLevel.Ignore, "SD is not supported.", "Failed to write file", "use USB-Storage"));
            defaults.Add(new SystemError(4, "A1002", SystemErrorType.Communication, SystemErrorLevel.Ignore, "SD is not supported.", "Failed to read file", "use USB-Storage"));
            defaults.Add(new SystemError(5, "A1003", SystemErrorType.Communication, SystemErrorLevel.Ignore, "The file does not exist.", "Failed to read file", "specify a file that exists."));
            // This is the only row in the whole table whose level is Suppress. Every other row,
            // the SYS01001 row included, uses Ignore and none uses Notification, so code that
            // branches on Level sees a non-Ignore value only for error code A2132.
            defaults.Add(new SystemError(6, "A2132", SystemErrorType.Communication, SystemErrorLevel.Suppress, "%s function is not supported.", "Not support a function", "use the support model."));
            // From here through id 128 every row is typed Connection whatever its code prefix,
            // COM, APP and SYS alike, so SystemErrorType cannot be inferred from the first letters
            // of ErrorCode. Many of these detail texts begin with two %s arguments separated by a
            // colon, which a formatter must supply in order.
            defaults.Add(new SystemError(7, "COM00001", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s cannot be configured as RS232c", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(8, "COM00002", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s cannot be configured as RS422/485", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(9, "COM00003", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s cannot use RTS/CTS control", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(10, "COM00004", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s cannot use DTR/DSR control", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(11, "COM00005", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s cannot use ER(DTR/CTS) control", "Port Configuration", "<Solution>"));
            // Ids 12, 13 and 57 (parity, framing and overrun) share the simple message SIO Error,
            // so grouping by SimpleMessage collects serial receive errors that sit far apart in
            // the table.
            defaults.Add(new SystemError(12, "COM00006", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s Received data has been parity error", "SIO Error", "<Solution>"));
            defaults.Add(new SystemError(13, "COM00007", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s Received data has been framing error", "SIO Error", "<Solution>"));
            defaults.Add(new SystemError(14, "COM00008", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:This machine does not have any Ethernet interface", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(15, "COM00009", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s Cannot use the port", "Port Configuration", "<Solution>"));
            // This text mixes %s and %d, so a formatter must pass a string first and an integer
            // second. The order of placeholders in the detail string is the only record of which
            // arguments an entry needs.
            defaults.Add(new SystemError(16, "COM00010", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:TCP port number (%d) is overlapped, or it is not completed to close the last TCP connection", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(17, "COM00011", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Connection was closed", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(18, "COM00012", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:UDP port number is overlapped (%d)", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(19, "COM00013", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s:The 9th pin has not been set to VCC (5V Power Supply).Please check your cable or connected equipment", "Port Configuration", "<Solution>"));
            defaults.Add(new SystemError(20, "COM00014", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Memory link type drivers cannot be used at the same time", "Driver Limitation", "<Solution>"));
            // The pattern %d[%XH] prints one error code twice: first in decimal, then in
            // hexadecimal followed by a literal H. Under printf rules, a code of 255 passed for
            // both arguments gives 255[FFH], so the same integer has to be supplied once per
            // placeholder.
            defaults.Add(new SystemError(21, "COM00033", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Error has been responded for initial communication command (Error Code: %d[%XH])", "Error Replied", "<Solution>"));
            defaults.Add(new SystemError(22, "COM00034", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Error has been responded for device read command (Error Code: %d[%XH])", "Error Replied", "<Solution>"));
            defaults.Add(new SystemError(23, "COM00035", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Error has been responded for device write command (Error Code: %d[%XH])", "Error Replied", "<Solution>"));
            defaults.Add(new SystemError(24, "COM00036", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Error has been responded for device read command (Error Code: %d[%XH] There are out of range devices)", "Error Replied", "<Solution>"));
            defaults.Add(new SystemError(25, "COM00037", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Error has been responded for device write command (Error Code: %d[%XH] There are out of range devices)", "Error Replied", "<Solution>"));
            defaults.Add(new SystemError(26, "COM00038", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Error has been responded for device read command (Error Code: %d[%XH] There are write only devices)", "Error Replied", "<Solution>"));
            defaults.Add(new SystemError(27, "COM00039", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Error has been responded for device write command (Error Code: %d[%XH] There are read only devices)", "Error Replied", "<Solution>"));
            // Ids 28 to 30, 31 to 33 and 48 to 50 follow a fixed triple of initial communication,
            // device read and device write. The simple message (Illegal Reply, Checksum, Response
            // timed out) is shared within each group, and only the code and detail differ.
            defaults.Add(new SystemError(28, "COM00040", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Illegal response for initial communication command", "Illegal Reply", "<Solution>"));
            defaults.Add(new SystemError(29, "COM00041", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Illegal response for device read command", "Illegal Reply", "<Solution>"));
            defaults.Add(new SystemError(30, "COM00042", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Illegal response for device write command", "Illegal Reply", "<Solution>"));
            defaults.Add(new SystemError(31, "COM00043", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Checksum error response for initial communication command", "Checksum", "<Solution>"));
            defaults.Add(new SystemError(32, "COM00044", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Checksum error response for device read command", "Checksum", "<Solution>"));
            defaults.Add(new SystemError(33, "COM00045", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Checksum error response for device write command", "Checksum", "<Solution>"));
            defaults.Add(new SystemError(34, "COM00046", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Checksum error response from external device", "Checksum", "<Solution>"));
            defaults.Add(new SystemError(35, "COM00047", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Illegal response from external device", "Illegal Reply", "<Solution>"));
            defaults.Add(new SystemError(36, "COM00048", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Error has been responded from external device (Error Code: %d[%XH])", "Error Replied", "<Solution>"));
            defaults.Add(new SystemError(37, "COM00049", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Unknown devices exist in read devices", "Unknown Devices", "<Solution>"));
            defaults.Add(new SystemError(38, "COM00050", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Unknown devices exist in write devices", "Unknown Devices", "<Solution>"));
            // Ids 39 to 42 add an Address:%s placeholder after the leading %s, so these entries
            // need two string arguments, and all four share the simple message Out of range.
            defaults.Add(new SystemError(39, "COM00051", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Out of range devices exist in read devices (Address:%s)", "Out of range", "<Solution>"));
            defaults.Add(new SystemError(40, "COM00052", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Out of range devices exist in write devices (Address:%s)", "Out of range", "<Solution>"));
            defaults.Add(new SystemError(41, "COM00053", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:You cannot read the write only device (Address:%s)", "Out of range", "<Solution>"));
            defaults.Add(new SystemError(42, "COM00054", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:You cannot write the read only device (Address:%s)", "Out of range", "<Solution>"));
            defaults.Add(new SystemError(43, "COM00055", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Unknown variable address or tag name %s on the device", "Symbol error", "<Solution>"));
            defaults.Add(new SystemError(44, "COM00056", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Size of %s is not consistent with PLC symbol is referring to (expected: %d bytes)", "Data type error", "<Solution>"));
            defaults.Add(new SystemError(45, "COM00057", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Type of %s is not consistent with PLC symbol is referring to", "Data type warning", "<Solution>"));
            // The IP address is written as four %d placeholders rather than one %s, so a caller
            // must split the address into four integers before formatting this detail or the next
            // row's.
            defaults.Add(new SystemError(46, "COM00065", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:TCP connection open error (IP Address:%d.%d.%d.%d)", "Connection Failed", "<Solution>"));
            defaults.Add(new SystemError(47, "COM00066", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:UDP target not found (IP Address:%d.%d.%d.%d)", "Connection Failed", "<Solution>"));
            // Ids 48 to 50, 55 and 65 share the simple message Response timed out. Id 65 takes two
            // leading %s arguments while the others take one, so rows in one group can still need
            // different argument counts.
            defaults.Add(new SystemError(48, "COM00067", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Response timed out for initial communication command", "Response timed out", "<Solution>"));
            defaults.Add(new SystemError(49, "COM00068", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Response timed out for device read command", "Response timed out", "<Solution>"));
            defaults.Add(new SystemError(50, "COM00069", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Response timed out for device write command", "Response timed out", "<Solution>"));
            defaults.Add(new SystemError(51, "COM00070", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:The cable has been disconnected or the target has been powered off", "Connection Failed", "<Solution>"));
            defaults.Add(new SystemError(52, "COM00071", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:The extend unit (%s) is not implemented", "Connection Failed", "<Solution>"));
            defaults.Add(new SystemError(53, "COM00072", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Illegal read request because this device has been off scan", "Off-scaned", "<Solution>"));
            defaults.Add(new SystemError(54, "COM00073", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Illegal write request because this device has been off scan", "Off-scaned", "<Solution>"));
            defaults.Add(new SystemError(55, "COM00074", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Response timed out from external device", "Response timed out", "<Solution>"));
            defaults.Add(new SystemError(56, "COM00075", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Illegal request because this device has been off scan", "Off-scaned", "<Solution>"));
            // Error codes are not in ascending order within the table. COM00081 follows COM00075
            // here and COM00076 appears much later near the end, so a lookup by ErrorCode has to
            // search the list rather than rely on position. Each code string occurs once in the
            // table.
            defaults.Add(new SystemError(57, "COM00081", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s Received data has been overrun error", "SIO Error", "<Solution>"));
            defaults.Add(new SystemError(58, "COM00082", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:UDP transmit failed because of short buffer", "Ethernet error", "<Solution>"));
            defaults.Add(new SystemError(59, "COM00083", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:Socket Error (Error Code:%d[%XH])", "Ethernet error", "<Solution>"));
            // These three rows hold no placeholders at all, so their detail text can be shown as
            // is without any arguments.
            defaults.Add(new SystemError(60, "COM00084", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Too many requests to write. The request was ignored", "Internal error", "<Solution>"));
            defaults.Add(new SystemError(61, "COM00085", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Too many requests to read. The request was ignored", "Internal error", "<Solution>"));
            defaults.Add(new SystemError(62, "COM00086", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Too many requests to external device. The request was ignored", "Internal error", "<Solution>"));
            // Ids 63 to 68 take two leading %s arguments joined by colons. Five of the six share
            // the simple message Multi-link error, while id 65 in their midst uses Response timed
            // out instead.
            defaults.Add(new SystemError(63, "COM00088", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s:The station number of Multilink function duplicates that of another device", "Multi-link error", "<Solution>"));
            defaults.Add(new SystemError(64, "COM00089", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s:The address of the Multilink communication information is different from the other station", "Multi-link error", "<Solution>"));
            defaults.Add(new SystemError(65, "COM00090", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s:Response timed out from external device", "Response timed out", "<Solution>"));
            defaults.Add(new SystemError(66, "COM00091", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s:Checksum error response for Multilink command", "Multi-link error", "<Solution>"));
            defaults.Add(new SystemError(67, "COM00092", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s:Failed to update the Multilink communication information", "Multi-link error", "<Solution>"));
            defaults.Add(new SystemError(68, "COM00093", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s:%s:Since cannot join to Multilink token, the request was unreceivable", "Multi-link error", "<Solution>"));
            defaults.Add(new SystemError(69, "COM00113", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Communication System Assertion (%s)", "Communication Error", "<Solution>"));
            // The detail text here is a bare %s, so the whole message comes from the caller's
            // argument; the table contributes only the code, type, level and simple message.
            defaults.Add(new SystemError(70, "COM00114", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s", "Communication Error", "<Solution>"));
            defaults.Add(new SystemError(71, "COM00115", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Since a buffer was insufficient, the request was unreceivable", "<SimpleMessage>", "<Solution>"));
            defaults.Add(new SystemError(72, "COM00116", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Since it shifted to OffLine mode, the read request was canceled", "<SimpleMessage>", "<Solution>"));
            defaults.Add(new SystemError(73, "COM00117", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Since it shifted to OffLine mode, the write request was canceled", "<SimpleMessage>", "<Solution>"));
            defaults.Add(new SystemError(74, "COM00118", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Since it shifted to OffLine mode, the request to external device was canceled", "<SimpleMessage>", "<Solution>"));
            defaults.Add(new SystemError(75, "COM00119", SystemErrorType.Connection, SystemErrorLevel.Ignore, "File is corrupted during transfer. Download the project file again.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(76, "COM00120", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Settings are corrupted during transfer. Download the project file again.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(77, "COM00121", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Unable to access a driver. Install the screen editor software again.", "<Download error>", "<Solution>"));
            // Ids 78 to 128 carry APP and SYS codes yet are still typed Connection, as the type
            // argument shows. Only the code prefix separates recipe, file-transfer and battery
            // errors from the COM communication rows above.
            defaults.Add(new SystemError(78, "APP10101", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Other Recipe operation is executing.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(79, "APP10110", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Create operation failed.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(80, "APP10120", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Delete operation failed.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(81, "APP10130", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Save operation failed.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(82, "APP10140", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Load operation failed.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(83, "APP10150", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Send operation failed.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(84, "APP10160", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Snapshot operation failed.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(85, "APP10170", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Compare operation failed.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(86, "APP10180", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Import operation failed.", "<Recipe operation error>", "<Solution>"));
            defaults.Add(new SystemError(87, "APP10190", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Recipe Export operation failed.", "<Recipe operation error>", "<Solution>"));
            // Ids 88 to 100 share one simple message, so SimpleMessage groups them, and none of
            // their detail texts holds a placeholder.
            defaults.Add(new SystemError(88, "APP10501", SystemErrorType.Connection, SystemErrorLevel.Ignore, "An internal error occurred.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(89, "APP10502", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Connection failed. The Ethernet port 8000 is used by other application.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(90, "APP10503", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Sending failed.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(91, "APP10504", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Unknown format version. The NX controller's format version is not supported.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(92, "APP10505", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Invalid data. Enter the data and try again.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(93, "APP10506", SystemErrorType.Connection, SystemErrorLevel.Ignore, "File save error. Application cannot save the file.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(94, "APP10507", SystemErrorType.Connection, SystemErrorLevel.Ignore, "File open error. Application cannot open the file.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(95, "APP10508", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Invalid file. Use the file saved by the application.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(96, "APP10509", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Composition error.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(97, "APP10510", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Comparison failure error. Restore data again.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(98, "APP10511", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The equipment is not connected.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(99, "APP10512", SystemErrorType.Connection, SystemErrorLevel.Ignore, "System configuration is different.", "<Talviza operation error>", "<Solution>"));
            defaults.Add(new SystemError(100, "APP10513", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Backup/Restore failed. 2 or more ChainData of Talviza is not supported.", "<Talviza operation error>", "<Solution>"));
            // Ids 101 to 121 share one bracketed simple message. Several of their detail texts end
            // with "during the %s process", so in those rows the last %s argument names a process
            // step supplied by the caller.
            defaults.Add(new SystemError(101, "SYS00001", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The volume is write protected.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(102, "SYS00002", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Invalid path (%s).", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(103, "SYS00003", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The backup file is corrupted.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(104, "SYS00004", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Invalid xml file (%s).", "<Download error>", "<Solution>"));
            // Three %s placeholders are consumed left to right. With arguments A, B and C the
            // detail reads "The project designed for the other product A cannot be deployed on
            // this product B, during the A process" only if C were A; with three distinct
            // arguments the third fills the process slot, giving "... during the C process."
            defaults.Add(new SystemError(105, "SYS00006", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The project designed for the other product %s cannot be deployed on this product %s, during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(106, "SYS00007", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The system version (%s) is higher than current system version (%s), during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(107, "SYS00008", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The system version (%s) is lower than current system version (%s), during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(108, "SYS00009", SystemErrorType.Connection, SystemErrorLevel.Ignore, " %s file is not available during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(109, "SYS00010", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Not enough space (%s) on this product, during the %s process. Minimum space required is %s.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(110, "SYS00011", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Restore of %s from the backup file failed during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(111, "SYS00012", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Extraction of %s archive failed during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(112, "SYS00013", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Unable to close HMI function during the %s process.", "<Download error>", "<Solution>"));
            // Detail texts in this stretch differ in how many %s they hold, from one here to three
            // at id 105, so the argument count must be read from each row's own text.
            defaults.Add(new SystemError(113, "SYS00014", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The upload type (%s) is not supported in this version.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(114, "SYS00015", SystemErrorType.Connection, SystemErrorLevel.Ignore, "%s archive creation failed during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(115, "SYS00016", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Response not received during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(116, "SYS00017", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Creation of the %s folder failed during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(117, "SYS00018", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Failed to switch to %s state during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(118, "SYS00019", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Data reception failed during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(119, "SYS00020", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The size of the file to transfer is null during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(120, "SYS00021", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The initialization of transfer server failed during the %s process.", "<Download error>", "<Solution>"));
            defaults.Add(new SystemError(121, "SYS00022", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Creation of the %s file failed during the %s process.", "<Download error>", "<Solution>"));
            // Ids 122 to 124 each get their own bracketed simple message, which shows the simple
            // message acts as a category label and is not unique per row.
            defaults.Add(new SystemError(122, "SYS00101", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The time variable value is invalid or has reached the maximum limit due to the passage of time. The variable value is reset to %s", "<Invalid time>", "<Solution>"));
            defaults.Add(new SystemError(123, "SYS00201", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Invalid user name or password. Type the user name and password again.", "<Login error>", "<Solution>"));
            defaults.Add(new SystemError(124, "SYS00202", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Unable to log in. The user database is inaccessible, missing or corrupt.", "<Login error>", "<Solution>"));
            // Ids 125 to 128 share one battery simple message, and only id 125 among them carries
            // its own solution text.
            defaults.Add(new SystemError(125, "SYS02001", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Charge the backup battery.", "<Battery error>", "Supply power to this product for few days and fully recharge the battery."));
            defaults.Add(new SystemError(126, "SYS02002", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Running out of power in the backup battery. Replace the backup battery.", "<Battery error>", "<Solution>"));
            defaults.Add(new SystemError(127, "SYS02003", SystemErrorType.Connection, SystemErrorLevel.Ignore, "The data in the backup memory (SRAM) has been deleted due to run out of the backup battery.", "<Battery error>", "<Solution>"));
            defaults.Add(new SystemError(128, "SYS02004", SystemErrorType.Connection, SystemErrorLevel.Ignore, "Clock data has been initialized.", "<Battery error>", "<Solution>"));
            // The type switches back to HumanMachineInterface here and stays so through id 134.
            // From here on the type is chosen row by row rather than in one contiguous block, so
            // filtering by SystemErrorType returns scattered rows.
            defaults.Add(new SystemError(129, "SYS03001", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Calibration data has been initialized.", "<Calibration error>", "<Solution>"));
            // Ids 130 to 134 share both their simple message and their solution, and each takes
            // one %s naming the location where the file was expected.
            defaults.Add(new SystemError(130, "SYS03011", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "AlarmDB does not exist in %s.", "<<DataManagement error>>", "Place the necessary files in the specified location."));
            defaults.Add(new SystemError(131, "SYS03012", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "AlarmDefinitionDB does not exist in %s.", "<<DataManagement error>>", "Place the necessary files in the specified location."));
            defaults.Add(new SystemError(132, "SYS03013", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "DataLoggingDB does not exist in %s.", "<<DataManagement error>>", "Place the necessary files in the specified location."));
            defaults.Add(new SystemError(133, "SYS03014", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "RecipeDB does not exist in %s.", "<<DataManagement error>>", "Place the necessary files in the specified location."));
            defaults.Add(new SystemError(134, "SYS03015", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Japanese dictionary does not exist in %s.", "<<DataManagement error>>", "Place the necessary files in the specified location."));
            // Ids jump from 134 to 140 here, so Id no longer equals list index plus one. The rows
            // with ids 1 to 134 fill indexes 0 to 133, and id 140 sits at index 134. Code that
            // turns an Id into a position by arithmetic would pick the wrong row from this point
            // onward; searching by Id avoids that.
            defaults.Add(new SystemError(140, "SYS00029", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Cannot connect to FTP server (%s).", "<Download error>", "Configure a valid server address or check the network status."));
            defaults.Add(new SystemError(141, "SYS00030", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Login failed to the FTP server (%s).", "<Download error>", "Enter a valid user name and password."));
            defaults.Add(new SystemError(142, "SYS00031", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "File download (%s) failed from the FTP server (%s)", "<Download error>", "Enter a valid file path and check if the file exist on the server."));
            // Ids 143 to 146 and 154 pass string.Empty as the simple message, so SimpleMessage
            // returns an empty string, not null, for them. A display that falls back when the
            // simple message is missing has to test for length.
            defaults.Add(new SystemError(143, "APP10601", SystemErrorType.Communication, SystemErrorLevel.Ignore, "External storage is not inserted.", string.Empty, "Insert external storage."));
            defaults.Add(new SystemError(144, "APP10602", SystemErrorType.Communication, SystemErrorLevel.Ignore, "External storage does not have enough free space.", string.Empty, "Check whether the external storage has sufficient space."));
            defaults.Add(new SystemError(145, "APP10603", SystemErrorType.Communication, SystemErrorLevel.Ignore, "Failed to export the operation log data to the external storage.", string.Empty, "'- Check whether the external storage is inserted properly.- Release the lock of SD Card."));
            defaults.Add(new SystemError(146, "APP10604", SystemErrorType.Communication, SystemErrorLevel.Ignore, "Number of files in the export folder have exceeded the limit.", string.Empty, "Change the external storage.Remove the files from the export folder."));
            // SYS codes resume after the APP rows without regard to numeric order (SYS03016 here,
            // then SYS00102 and SYS00032). The table order is the order rows were appended, not a
            // sort by code.
            defaults.Add(new SystemError(147, "SYS03016", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "OperationLogDB is not existed in %s.", "<<DataManagement error>>", "Place the necessary files in the specified location."));
            defaults.Add(new SystemError(148, "SYS00102", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Failed to overwrite the file (%s).", "<File access error>", "Check if the file is read-only and verify the file name."));
            defaults.Add(new SystemError(149, "SYS00032", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "The runtime was restarted. An unexpected error occurred.", "<Unexpected error>", "<Solution>"));
            defaults.Add(new SystemError(150, "SYS00033", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Changing Date/Time requires administrator rights.", "<Admin right error>", "Log in with a user set up with administrator rights."));
            // The solution text contains escaped double quotes, so the stored string holds plain
            // quote characters around the option name.
            defaults.Add(new SystemError(151, "SYS00034", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Unable to export to the specified destination folder.", "<Admin right error>", "Enter a valid destination folder or launch the application with the \"Run as Administrator\" option."));
            defaults.Add(new SystemError(152, "SYS00035", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Launch Application operation requires administrator rights.", "<Admin right error>", "Log in with a user set up with administrator rights."));
            defaults.Add(new SystemError(153, "SYS00036", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "Transfer from external storage requires administrator rights.", "<Download error>", "Log in with a user set up with administrator rights."));
            // This code, COM00076, falls numerically between COM00075 and COM00081 but is appended
            // near the end. It is also typed HumanMachineInterface, while every other COM row is
            // Connection.
            defaults.Add(new SystemError(154, "COM00076", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "%s: Requested device address (%s) does not exist on connected equipment.", string.Empty, "Please check the Device/PLC Connection Manual for supported device addresses, and in the screen editing software, change the device address.To change the device address, in the[Project Explorer] window, go to[Variables] and click[All Variables].Find the variable with the unsupported device address and change the address in the[Device Address] field."));
            defaults.Add(new SystemError(155, "SYS00037", SystemErrorType.HumanMachineInterface, SystemErrorLevel.Ignore, "The system data is invalid. Transfer the project file again using the file system transfer method.", "<Download error>", "<Solution>"));
            // The final three rows pass string.Empty as the solution rather than the simple
            // message, so Solution returns an empty string for them.
            defaults.Add(new SystemError(156, "APP10701", SystemErrorType.Communication, SystemErrorLevel.Ignore, "Failed to copy/paste files.", "<FileManager error>", string.Empty));
            defaults.Add(new SystemError(157, "APP10702", SystemErrorType.Communication, SystemErrorLevel.Ignore, "Failed to cut/paste files.", "<FileManager error>", string.Empty));
            // This is the last row appended. Once it is added the static constructor returns, and
            // the list holds 153 entries: the first 134 with ids 1 to 134 and the last 19 with ids
            // 140 to 158.
            defaults.Add(new SystemError(158, "APP10703", SystemErrorType.Communication, SystemErrorLevel.Ignore, "Failed to delete files.", "<FileManager error>", string.Empty));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemError" /> class.
        /// </summary>
        /// <param name="id">ErroCode id</param>
        /// <param name="errCode">ErrorCode</param>
        /// <param name="sysErrorType">SystemErrorType</param>
        /// <param name="sysErrorLevel">SystemErrorLevel</param>
        /// <param name="detail">Details</param>
        /// <param name="simple">Simple</param>
        /// <param name="howToSolve">Solution</param>
        public SystemError(int id, string errCode, SystemErrorType sysErrorType, SystemErrorLevel sysErrorLevel, string detail, string simple, string howToSolve)
        {
            // Arguments are stored without validation. A null or empty code or message is kept as
            // given, and nothing here checks that id or errCode is unique, so uniqueness rests on
            // the rows written in the static constructor.
            this.id = id;
            this.errorCode = errCode;
            // Type and level are stored as passed. A value outside the declared enum members would
            // be kept too, since C# enums accept any value of their underlying type.
            this.sysErrType = sysErrorType;
            this.level = sysErrorLevel;
            // Detail, simple and solution texts are stored as given, placeholders included; no
            // formatting happens at construction time.
            this.detailMessage = detail;
            this.simpleMessage = simple;
            // Only this constructor assigns the fields, and none of the properties has a setter,
            // so an instance keeps these seven values for its lifetime.
            this.solution = howToSolve;
        }
        #endregion constructor

        #region properties
        /// <summary>
        /// Gets the errors list.
        /// </summary>
        public static IEnumerable<ISystemError> Defaults
        {
            // Reading Defaults, like creating an instance, makes the runtime run the static
            // constructor first, so callers reach the list only after every row has been added.
            get
            {
                // Returns the static list object itself, typed as IEnumerable, not a copy.
                // Enumeration therefore yields rows in the order they were added, and every caller
                // shares the same instances.
                return defaults;
            }
        }

        /// <summary>
        /// Gets the DetailMessage
        /// </summary>
        public string DetailMessage
        {
            get
            {
                // Returns the detail text with its %s, %d and %XH placeholders unfilled; a caller
                // needs the matching arguments, in left-to-right order, to produce a readable
                // message.
                return this.detailMessage;
            }
        }

        /// <summary>
        /// Gets the ErrorCode
        /// </summary>
        public string ErrorCode
        {
            get
            {
                // Ids and codes are each unique within the default table, so either can serve as a
                // lookup key. Neither matches list position throughout, so a lookup has to search.
                return this.errorCode;
            }
        }

        /// <summary>
        /// Gets the Id
        /// </summary>
        public int Id
        {
            get
            {
                // Set once in the constructor; in the default table the values run 1 to 134 and
                // then 140 to 158.
                return this.id;
            }
        }

        /// <summary>
        /// Gets the Level
        /// </summary>
        public SystemErrorLevel Level
        {
            get
            {
                // In the default table this is Ignore for every row except A2132, which is
                // Suppress.
                return this.level;
            }
        }

        /// <summary>
        /// Gets the SimpleMessage
        /// </summary>
        public string SimpleMessage
        {
            get
            {
                // May return string.Empty for rows whose simple message was passed empty, which
                // are ids 143 to 146 and 154.
                return this.simpleMessage;
            }
        }

        /// <summary>
        /// Gets the Solutions
        /// </summary>
        public string Solution
        {
            get
            {
                // May return string.Empty for ids 156 to 158, where no solution text was given.
                return this.solution;
            }
        }

        /// <summary>
        /// Gets the ErrorCode type
        /// </summary>
        public SystemErrorType SystemErrorType
        {
            get
            {
                // Comes from the constructor argument, not from the ErrorCode prefix: for example,
                // APP10101 reports Connection while APP10601 reports Communication.
                return this.sysErrType;
            }
        }
        #endregion properties
    }
}
