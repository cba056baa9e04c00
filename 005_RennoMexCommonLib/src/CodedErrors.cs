/*
 * Turns an ErrorCode into a readable message in German, English, French or Dutch, optionally
 * wrapped with a device name and extra detail. The two-argument GetErrorMessage switches on the
 * language and hands the code to one private table, each a switch over literal strings. The
 * four-argument overload calls it and then adds a device prefix and an info suffix. No state is
 * shared, so the calls need no particular order. Each of the four tables has a case for every
 * ErrorCode member, so its default text appears only for integers cast to ErrorCode that name no
 * member.
 */
using System;
using System.Windows.Forms;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Selects the message table in GetErrorMessage; these values do not line up with LanguageType,
    /// where German is 2 rather than 1, so the two enums cannot be cast into each other by number.
    /// </summary>
    public enum ErrorLanguage
    {
        /// <summary>
        /// English takes the implicit value 0, so default(ErrorLanguage) and an unset field of this
        /// type both select the English table.
        /// </summary>
        English,
        German,
        French,
        Dutch,
        /// <summary>
        /// GetErrorMessage has no Spanish case, so the default branch serves the English text, and
        /// (ErrIntCable, Spanish) returns "cable is  not attached".
        /// </summary>
        Spanish
    }

    /// <summary>
    /// Result codes looked up by the message tables: 0 is success, 1 is cancel and every other
    /// member is negative, grouped in numeric bands whose German texts carry a source prefix such
    /// as "Interface:", "Modbus:", "CB-BUS:" or "PC-Software:".
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// ErrCancel (1) and ErrOk (0) are the only non-negative members; the German text for 1
        /// states that no error occurred and the function was cancelled, so a test for values below
        /// zero separates failures from both.
        /// </summary>
        ErrCancel = 1, ErrOk = 0,
        /// <summary>
        /// -1 to -8 carry an "Interface:" prefix in the German and French tables only; the English
        /// and Dutch texts omit it, e.g. -1 is "interface not initialised" in English.
        /// </summary>
        ErrIntInitialize=-1, ErrIntCommunication=-2, ErrIntTelegram=-3, ErrIntTimeout=-4, ErrIntCable=-5, ErrIntCrc=-6,
        /// <summary>
        /// -9 to -16 are labelled Modbus in all four tables; -16 (ErrUnknownErr) is the Modbus
        /// unknown-code text and differs from each table's default text for integers that name no
        /// member.
        /// </summary>
        ErrIntDeviceOff=-7, ErrIntMirror=-8, ErrIllegalFunction=-9, ErrIllegalAddress=-10, ErrSlaveFailure=-11, ErrAcknowledge=-12,
        /// <summary>
        /// -17 and -18 carry a "CB-BUS:" prefix in the German and French tables, as does -31
        /// (ErrSlaveNotConnected); the English and Dutch texts have no prefix.
        /// </summary>
        ErrSlaveBusy=-13, ErrMemParity=-14, ErrGatewayTarget=-15, ErrUnknownErr=-16, ErrDeviceMissing=-17, ErrUnexpectedDevice=-18,
        /// <summary>
        /// -19 to -22 start with "PC-Software:" in the German and French tables; the file codes
        /// from -23 have no prefix in German, while French adds it again at -27.
        /// </summary>
        ErrSoftware=-19, ErrPcpars=-20, ErrLoadDll=-21, ErrServerDisconnected=-22, ErrFileFormat=-23, ErrFileWrite=-24,
        /// <summary>
        /// ErrFileExist (-26) is reported in every table as the file not being found, so the text
        /// states that the file does not exist.
        /// </summary>
        ErrFileRead=-25, ErrFileExist=-26, ErrFileMaxOpen=-27, ErrMemory=-28, ErrVersion=-29, ErrDevId=-30, 
        /// <summary>
        /// ErrDevId (-30) and ErrWrongDevId (-32) share one text in the English, French and Dutch
        /// tables; only the German table returns different strings for them.
        /// </summary>
        ErrSlaveNotConnected=-31, ErrWrongDevId = -32, ErrTcpip = -33, ErrIntNoDeviceFound= -34, 
        /// <summary>
        /// -35 to -44 are the socket codes; the German, English and Dutch tables all return the
        /// same English socket texts, and only the French table translates them.
        /// </summary>
        ErrSocketSubsystem=-35, ErrSocketAddress=-36, ErrSocketOperation=-37, ErrSocketResources=-38, 
        ErrSocketNotSocket=-39, ErrSocketShutdown=-40, ErrSocketConnection=-41, ErrSocketReset=-42, 
        ErrSocketTimeout=-43, ErrSocketUnknown=-44, ErrNoNetbyters=-45, 
        /// <summary>
        /// -46 to -49 follow directly after -45; every table gives -48 a "USB:" prefix.
        /// </summary>
        ErrAuthorization = -46, ErrEingabe = -47, ErrUsbStall = -48, ErrWrongSystem = -49,
        /// <summary>
        /// -50 and -51 name no member, so (ErrorCode)(-50) passes every case and returns each
        /// table's default text, "unknown Error" in English.
        /// </summary>
        ErrCommunicationBlocked = -52,
        /// <summary>
        /// From -100 on come the database, logger, FTP and file-name codes; -103
        /// (ErrDataBaseInstalled) is rendered in every table as no database being installed.
        /// </summary>
        ErrOpenDatabase = -100, ErrWrongLoggerData = -101, ErrNoDatas = -102, ErrDataBaseInstalled = -103, 
        ErrNoFtpServer = -104, ErrFileName = -105,
        ErrSecurity = -106,
        ErrNullValue = -107,
        /// <summary>
        /// These four members lack the Err prefix yet sit in the same negative band, -108 to -111,
        /// and every table has a case for each.
        /// </summary>
        ExecuteQuery = -108, DataBaseError = -109, DataBaseUpdateError = -110, InvalidTable = -111,
        ErrMySqlNotPresent = -112,
        /// <summary>
        /// -113 is the lowest member, so any integer below it cast to ErrorCode reaches the default
        /// branch of whichever table is chosen.
        /// </summary>
        ErrFtp = -113
    }

   
    /// <summary>
    /// Holds no fields; each lookup is a static switch over literal strings, so the returned text
    /// depends only on the arguments and repeated calls give the same string.
    /// </summary>
    [Serializable]
    public static class CodedErrors
    {
        #region Util

        /// <summary>
        /// German table: returns a literal German string for each ErrorCode member and groups codes
        /// by a source prefix; the socket texts and -45 stay in English, and the default
        /// "unbekannter Fehler" is reached only by integers that name no member.
        /// </summary>
        private static string GetDeErrorMessage(ErrorCode errCode)
        {
            // Every case returns at once, so no case falls through and the braces only open a
            // block for each case.
            switch (errCode)
            {
                case ErrorCode.ErrCancel:
                    {
                        return "keine Fehler, Funktion abgebrochen";
                    }
                // Success still maps to a message, so a caller that formats every result gets
                // "keine Fehler" instead of an empty string.
                case ErrorCode.ErrOk:
                    {
                        return "keine Fehler";
                    }
                // The Interface texts from here to -8 all begin with "Interface: ", which the
                // English and Dutch tables leave out.
                case ErrorCode.ErrIntInitialize:
                    {
                        return "Interface: Initialisierungsfehler";
                    }
                case ErrorCode.ErrIntCommunication:
                    {
                        return "Interface: Kommunikationsfehler";
                    }
                case ErrorCode.ErrIntTelegram:
                    {
                        return "Interface: falsches Telegramm";
                    }
                case ErrorCode.ErrIntTimeout:
                    {
                        return "Interface: keine Antwort vom Geraet";
                    }
                case ErrorCode.ErrIntCable:
                    {
                        return "Interface: Kabel nicht angeschlossen";
                    }
                case ErrorCode.ErrIntCrc:
                    {
                        return "Interface: Checksummenfehler";
                    }
                case ErrorCode.ErrIntDeviceOff:
                    {
                        return "Interface: Geraet nicht eingeschaltet";
                    }
                case ErrorCode.ErrIntMirror:
                    {
                        return "Interface: Spiegelung von gesendeten Bytes";
                    }
                // Each Modbus text pads the prefix with four spaces after the colon, as the
                // English and Dutch tables do; the French table uses one space, so code that
                // parses the prefix must expect either form.
                case ErrorCode.ErrIllegalFunction:
                    {
                        return "Modbus:    Funktionscode nicht unterstützt";
                    }
                case ErrorCode.ErrIllegalAddress:
                    {
                        return "Modbus:    unerlaubte Speicheradresse";
                    }
                case ErrorCode.ErrSlaveFailure:
                    {
                        return "Modbus:    interner Gerätefehler";
                    }
                case ErrorCode.ErrAcknowledge:
                    {
                        return "Modbus:    Acknowledge";
                    }
                case ErrorCode.ErrSlaveBusy:
                    {
                        return "Modbus:    Gerät ist nicht bereit";
                    }
                case ErrorCode.ErrMemParity:
                    {
                        return "Modbus:    Memory Parity Error";
                    }
                case ErrorCode.ErrGatewayTarget:
                    {
                        // Gateway Target Device ist vorhanden und hat nicht geantwortet
                        return "Modbus:    Gateway Target Device";
                    }
                // This is the Modbus unknown-code text for -16, not the catch-all: the default
                // branch below returns the shorter "unbekannter Fehler" for values that name no
                // member.
                case ErrorCode.ErrUnknownErr:
                    {
                        return "Modbus:    unbekannter Fehlercode";
                    }
                // CB-BUS texts cover -17, -18 and -31; the English table states the same failures
                // without the prefix.
                case ErrorCode.ErrDeviceMissing:
                    {
                        return "CB-BUS:    Ein oder mehrere Geräte antworten nicht";
                    }
                case ErrorCode.ErrUnexpectedDevice:
                    {
                        return "CB-BUS:    unerwartetes Gerät Gerät ";
                    }
                // The PC-Software prefix runs from -19 to -22 here and is used again for -28, -29,
                // -30 and -32, but not for the file codes -23 to -27.
                case ErrorCode.ErrSoftware:
                    {
                        return "PC-Software: Softwarefehler";
                    }
                case ErrorCode.ErrPcpars:
                    {
                        return "PC-Software: unerlaubte Parameterwerte";
                    }
                case ErrorCode.ErrLoadDll:
                    {
                        return "PC-Software: Fehler beim Lesen der Dll";
                    }
                case ErrorCode.ErrServerDisconnected:
                    {
                        return "PC-Software: Server hat die Verbindung beendet";
                    }
                // The file codes -23 to -27 carry no source prefix in this table, unlike the
                // French table, which prefixes -27.
                case ErrorCode.ErrFileFormat:
                    {
                        return "falsches File-Format";
                    }
                case ErrorCode.ErrFileWrite:
                    {
                        return "Fehler beim Schreiben ins File";
                    }
                case ErrorCode.ErrFileRead:
                    {
                        return "Fehler beim Lesen des Files";
                    }
                case ErrorCode.ErrFileExist:
                    {
                        return "File existiert nicht";
                    }
                case ErrorCode.ErrFileMaxOpen:
                    {
                        return "Die maximale Anzahl Dateien sind geoeffnet";
                    }
                case ErrorCode.ErrMemory:
                    {
                        return "PC-Software: zu wenig Memory";
                    }
                // The German version text tells the user to use newer software, while the English,
                // French and Dutch texts only ask to check the versions.
                case ErrorCode.ErrVersion:
                    {
                        return "PC-Software: Versionsfehler: Neuere Software Benutzen !";
                    }
                case ErrorCode.ErrDevId:
                    {
                        return "PC-Software: falscher Geraetetyp angeschlossen";
                    }
                // The -31 text adds that communication with the master itself works, which sets it
                // apart from -17, where one or more devices do not answer at all.
                case ErrorCode.ErrSlaveNotConnected:
                    {
                        return "CB-BUS:    Slave ist nicht am Master angeschlpossen (Kommunikation mit Master ist aber OK) ";
                    }
                case ErrorCode.ErrWrongDevId:
                    {
                        return "PC-Software: falsches Gerät angeschlossen";
                    }
                // -33 is a generic TCP/IP text; the more specific socket failures use -35 to -44.
                case ErrorCode.ErrTcpip:
                    {
                        return "TCPIP: Fehler";
                    }
                // -34 shares the Interface prefix with -1 to -8 although it sits after the TCP/IP
                // code numerically.
                case ErrorCode.ErrIntNoDeviceFound:
                    {
                        return "Interface: kein Gerät gefunden";
                    }
                // From here to -44 this table returns English text, identical to the English
                // table.
                case ErrorCode.ErrSocketSubsystem:
                    {
                        return "Socket: The network subsystem has failed.";
                    }
                case ErrorCode.ErrSocketAddress:
                    {
                        return "Socket: Socket address is already in use ";
                    }
                case ErrorCode.ErrSocketOperation:
                    {
                        return "Socket: Another Windows Socket Operation is in Progress. ";
                    }
                case ErrorCode.ErrSocketResources:
                    {
                        return "Socket: Not Enough Available Socket Resources.";
                    }
                case ErrorCode.ErrSocketNotSocket:
                    {
                        return "Socket: Not a Socket.";
                    }
                case ErrorCode.ErrSocketShutdown:
                    {
                        return "Socket: The Socket has been Shutdown.";
                    }
                // The text for ErrSocketConnection speaks of data truncated to fit a buffer; the
                // German, English and Dutch tables share it, while the French one describes an
                // aborted connection.
                case ErrorCode.ErrSocketConnection:
                    {
                        return "Socket: The data was to large to fit in the specified buffer and has been truncated.";
                    }
                case ErrorCode.ErrSocketReset:
                    {
                        return "Socket: The connection was reset by the remote site. ";
                    }
                case ErrorCode.ErrSocketTimeout:
                    {
                        return "Socket: The connection timed out.";
                    }
                // This text starts with a space, so the four-argument overload with device name
                // "X" yields "X:  Socket: Unknown System Error." with two spaces after the colon;
                // the English and Dutch tables return the same string.
                case ErrorCode.ErrSocketUnknown:
                    {
                        return " Socket: Unknown System Error.";
                    }
                // -45 is answered in English in this table as well, like the socket cases above
                // it.
                case ErrorCode.ErrNoNetbyters:
                    {
                        return "No Netbiters found";
                    }
                // -46 says access is not permitted here; the English, French and Dutch texts only
                // read "access authorisation" or its translation.
                case ErrorCode.ErrAuthorization:
                    {
                        return "Keine Zugriffsberechtigung";
                    }
                case ErrorCode.ErrEingabe:
                    {
                        return "Fehlerhafte Eingabe";
                    }
                case ErrorCode.ErrUsbStall:
                    {
                        return "USB: Geraet bricht Kommunikation ab";
                    }
                case ErrorCode.ErrWrongSystem:
                    {
                        return "System stimmt nicht mit den angeschlossenen Geraeten ueberein";
                    }
                    
            // The database cases from here on follow -49, while -52 comes after -103; a switch
            // matches by value, so the order of the cases has no effect on the result.
            case ErrorCode.ErrOpenDatabase:
                {
                    return "Fehler beim Oeffnen der Datenbank";
                }
            case ErrorCode.ErrWrongLoggerData:
                {
                    return "Die Loggerdaten sind fehlerhaft";
                }
            case ErrorCode.ErrNoDatas:
                {
                    return "keine Daten vorhanden";
                }
            case ErrorCode.ErrDataBaseInstalled:
                {
                    return "keine Datenbank installiert";
                }
                case ErrorCode.ErrCommunicationBlocked:
                {
                    return "Blockierung der Kommunikation";
                }
                case ErrorCode.ErrNoFtpServer:
                {
                    return "Kein FTP Server vorhanden";
                }
                case ErrorCode.ErrFileName:
                {
                    return "Dateiname ist nicht korrekt";
                }
                // -106 returns a single word; extra detail about a security failure has to come
                // through the ErrorInfo argument of the four-argument overload.
                case ErrorCode.ErrSecurity:
                {
                    return "Sicherheit";
                }
                case ErrorCode.ErrNullValue:
                {
                    return "Wert ist Null";
                }
                case ErrorCode.ExecuteQuery:
                {
                    return "Fehler beim Ausfuehren der Datenbankabfrage";
                }
                case ErrorCode.DataBaseError:
                {
                    return "Datenbankfehler";
                }
                case ErrorCode.DataBaseUpdateError:
                {
                    return "Fehler beim Aktualisieren der Datenbank";
                }
                case ErrorCode.InvalidTable:
                {
                    return "Ungueltige Tabelle";
                }
                case ErrorCode.ErrMySqlNotPresent:
                {
                    return "Der MySql Treiber ist nicht vorhanden";
                }
                case ErrorCode.ErrFtp:
                {
                    return "FTP-Fehler";
                }
                // Reached only by integers cast to ErrorCode that name no member, such as -50; for
                // -16 the Modbus text above is returned instead.
                default:
                    {
                        return "unbekannter Fehler";
                    }

            }
        }


        /// <summary>
        /// English table, also used by GetErrorMessage for Spanish and for any language value
        /// without a case. Its texts are shorter and keep only the "Modbus:", "Socket:" and "USB:"
        /// prefixes.
        /// </summary>
        private static string GetEnErrorMessage(ErrorCode errCode)
        {
            switch (errCode)
            {
                case ErrorCode.ErrCancel:
                    {
                        return "Cancel";
                    }
                case ErrorCode.ErrOk:
                    {
                        return "no errors";
                    }
                case ErrorCode.ErrIntInitialize:
                    {
                        return "interface not initialised";
                    }
                // -2, -3 and -4 return the identical text "no response from device", so the
                // message alone cannot tell a communication, telegram or timeout failure apart;
                // the code value still differs.
                case ErrorCode.ErrIntCommunication:
                    {
                        return "no response from device";
                    }
                case ErrorCode.ErrIntTelegram:
                    {
                        return "no response from device";
                    }
                case ErrorCode.ErrIntTimeout:
                    {
                        return "no response from device";
                    }
                case ErrorCode.ErrIntCable:
                    {
                        return "cable is  not attached";
                    }
                // -6 returns only the word "checksum"; callers that need context can add a device
                // name or ErrorInfo through the four-argument overload.
                case ErrorCode.ErrIntCrc:
                    {
                        return "checksum";
                    }
                case ErrorCode.ErrIntDeviceOff:
                    {
                        return "Device is not switched on";
                    }
                case ErrorCode.ErrIntMirror:
                    {
                        return "echo of the transmitted bytes";
                    }
                // Unlike the interface group, the Modbus texts keep their prefix and four-space
                // padding in English.
                case ErrorCode.ErrIllegalFunction:
                    {
                        return "Modbus:    function code not supported";
                    }
                case ErrorCode.ErrIllegalAddress:
                    {
                        return "Modbus:    bad memory address";
                    }
                case ErrorCode.ErrSlaveFailure:
                    {
                        return "Modbus:    internal device error";
                    }
                case ErrorCode.ErrAcknowledge:
                    {
                        return "Modbus:    Acknowledge";
                    }
                case ErrorCode.ErrSlaveBusy:
                    {
                        return "Modbus:    device is not ready";
                    }
                case ErrorCode.ErrMemParity:
                    {
                        return "Modbus:    Memory Parity Error";
                    }
                case ErrorCode.ErrGatewayTarget:
                    {
                        // Gateway Target Device ist vorhanden und hat nicht geantwortet
                        return "Modbus:    Gateway Target Device";
                    }
                case ErrorCode.ErrUnknownErr:
                    {
                        return "Modbus:    unknown errorcode";
                    }
                // The CB-BUS prefix of the German table is dropped here for -17, -18 and -31.
                case ErrorCode.ErrDeviceMissing:
                    {
                        return "at least 1 device does not answer";
                    }
                case ErrorCode.ErrUnexpectedDevice:
                    {
                        return "unexpected device";
                    }
                case ErrorCode.ErrSoftware:
                    {
                        return "software error";
                    }
                case ErrorCode.ErrPcpars:
                    {
                        return "bad parameter values";
                    }
                case ErrorCode.ErrLoadDll:
                    {
                        return "error while loading DLL";
                    }
                case ErrorCode.ErrServerDisconnected:
                    {
                        return "server has terminated connection";
                    }
                case ErrorCode.ErrFileFormat:
                    {
                        return "wrong file format";
                    }
                case ErrorCode.ErrFileWrite:
                    {
                        return "Error while writing a file";
                    }
                case ErrorCode.ErrFileRead:
                    {
                        return "Error while reading a file";
                    }
                case ErrorCode.ErrFileExist:
                    {
                        return "file not found";
                    }
                case ErrorCode.ErrFileMaxOpen:
                    {
                        return "The maximum number of files is open";
                    }
                case ErrorCode.ErrMemory:
                    {
                        return "out of memory";
                    }
                case ErrorCode.ErrVersion:
                    {
                        return "Check the versions!";
                    }
                case ErrorCode.ErrDevId:
                    {
                        return "device type";
                    }
                case ErrorCode.ErrSlaveNotConnected:
                    {
                        return "Slave is not attached to master";
                    }
                case ErrorCode.ErrWrongDevId:
                    {
                        return "device type";
                    }
                case ErrorCode.ErrTcpip:
                    {
                        return "TCPIP";
                    }
                case ErrorCode.ErrIntNoDeviceFound:
                    {
                        return "no device found";
                    }
                case ErrorCode.ErrSocketSubsystem:
                    {
                        return "Socket: The network subsystem has failed.";
                    }
                case ErrorCode.ErrSocketAddress:
                    {
                        return "Socket: Socket address is already in use ";
                    }
                case ErrorCode.ErrSocketOperation:
                    {
                        return "Socket: Another Windows Socket Operation is in Progress. ";
                    }
                case ErrorCode.ErrSocketResources:
                    {
                        return "Socket: Not Enough Available Socket Resources.";
                    }
                case ErrorCode.ErrSocketNotSocket:
                    {
                        return "Socket: Not a Socket.";
                    }
                case ErrorCode.ErrSocketShutdown:
                    {
                        return "Socket: The Socket has been Shutdown.";
                    }
                case ErrorCode.ErrSocketConnection:
                    {
                        return "Socket: The data was to large to fit in the specified buffer and has been truncated.";
                    }
                case ErrorCode.ErrSocketReset:
                    {
                        return "Socket: The connection was reset by the remote site. ";
                    }
                case ErrorCode.ErrSocketTimeout:
                    {
                        return "Socket: The connection timed out.";
                    }
                case ErrorCode.ErrSocketUnknown:
                    {
                        return " Socket: Unknown System Error.";
                    }
                case ErrorCode.ErrNoNetbyters:
                    {
                        return "no netbiter found";
                    }
                case ErrorCode.ErrAuthorization:
                    {
                        return "access authorisation";
                    }
                case ErrorCode.ErrEingabe:
                    {
                        return "incorrect input";
                    }
                case ErrorCode.ErrUsbStall:
                    {
                        return "USB: the device has interrupted the communication";
                    }
                case ErrorCode.ErrWrongSystem:
                    {
                        return "The system does not agree with the attached devices";
                    }
                    case ErrorCode.ErrOpenDatabase:
                    {
                        return "Error when opening the data base";
                    }
                    case ErrorCode.ErrWrongLoggerData:
                    {
                        return "The logger data are incorrect";
                    }
                case ErrorCode.ErrNoDatas:
                    {
                        return "No datas available";
                    }
                    case ErrorCode.ErrDataBaseInstalled:
                    {
                        return "no Database installed";
                    }
                    case ErrorCode.ErrCommunicationBlocked:
                    {
                        return "Communication blocked";
                    }
                    case ErrorCode.ErrNoFtpServer:
                    {
                        return "No FTP Server available";
                    }
                    case ErrorCode.ErrFileName:
                    {
                        return "Wrong file name";
                    }
                    case ErrorCode.ErrSecurity:
                    {
                        return "Security";
                    }
                    case ErrorCode.ErrNullValue:
                    {
                        return "Value is null";
                    }
                    case ErrorCode.ExecuteQuery:
                    {
                        return "Error while executing the database query";
                    }
                    case ErrorCode.DataBaseError:
                    {
                        return "Database error";
                    }
                    case ErrorCode.DataBaseUpdateError:
                    {
                        return "Error while updating the database";
                    }
                    case ErrorCode.InvalidTable:
                    {
                        return "Invalid table";
                    }
                    case ErrorCode.ErrMySqlNotPresent:
                    {
                        return "The MySql driver is not present";
                    }
                    case ErrorCode.ErrFtp:
                    {
                        return "FTP error";
                    }
                // "unknown Error" is also the Dutch table's default text, so English and Dutch
                // give the same string for an integer that names no member.
                default:
                    {
                        return "unknown Error";
                    }

            }
        }
        /// <summary>
        /// French table: the only one that translates the socket texts and the only one that writes
        /// "Modbus: " with a single space. It keeps the Interface, Modbus, CB-BUS and PC-Software
        /// prefixes and adds PC-Software to -27 as well.
        /// </summary>
        private static string GetFrErrorMessage(ErrorCode errCode)
        {
            switch (errCode)
            {
                case ErrorCode.ErrCancel:
                    {
                        return "annuler";
                    }
                case ErrorCode.ErrOk:
                    {
                        return "pas d'erreur";
                    }
                case ErrorCode.ErrIntInitialize:
                    {
                        return "Interface: initialisation";
                    }
                // -2, -3, -4 and -5 all return the same no-response text here, so the cable code
                // -5, which the other tables report as a cable that is not attached, reads like a
                // timeout in French.
                case ErrorCode.ErrIntCommunication:
                    {
                        return "Interface: aucune réponse de l'appareil";
                    }
                case ErrorCode.ErrIntTelegram:
                    {
                        return "Interface: aucune réponse de l'appareil";
                    }
                case ErrorCode.ErrIntTimeout:
                    {
                        return "Interface: aucune réponse de l'appareil";
                    }
                case ErrorCode.ErrIntCable:
                    {
                        return "Interface: aucune réponse de l'appareil";
                    }
                case ErrorCode.ErrIntCrc:
                    {
                        return "Interface: somme de contrôle";
                    }
                case ErrorCode.ErrIntDeviceOff:
                    {
                        return "Interface: l'appareil n'est pas alimenté";
                    }
                case ErrorCode.ErrIntMirror:
                    {
                        return "Interface: écho des signes envoyés";
                    }
                case ErrorCode.ErrIllegalFunction:
                    {
                        return "Modbus: code de fonction non soutenu";
                    }
                case ErrorCode.ErrIllegalAddress:
                    {
                        return "Modbus: adresse de mémoire incorrecte";
                    }
                case ErrorCode.ErrSlaveFailure:
                    {
                        return "Modbus: erreur interne d'appareil";
                    }
                case ErrorCode.ErrAcknowledge:
                    {
                        return "Modbus: Acknowledge";
                    }
                case ErrorCode.ErrSlaveBusy:
                    {
                        return "Modbus: l'appareil n'est pas prêt";
                    }
                case ErrorCode.ErrMemParity:
                    {
                        return "Modbus: Memory Parity Error";
                    }
                case ErrorCode.ErrGatewayTarget:
                    {
                        // Gateway Target Device ist vorhanden und hat nicht geantwortet
                        return "Modbus: Gateway Target Device";
                    }
                // The Modbus unknown-code text for -16 is translated here, while the Dutch table
                // keeps it in English.
                case ErrorCode.ErrUnknownErr:
                    {
                        return "Modbus: erreur inconnu";
                    }
                case ErrorCode.ErrDeviceMissing:
                    {
                        return "CB-BUS: au moins 1 appareil ne répond pas";
                    }
                case ErrorCode.ErrUnexpectedDevice:
                    {
                        return "CB-BUS: appareil inattendu";
                    }
                case ErrorCode.ErrSoftware:
                    {
                        return "PC-Software: erreur dans le logiciel";
                    }
                case ErrorCode.ErrPcpars:
                    {
                        return "PC-Software: valeurs incorrectes de paramètre";
                    }
                case ErrorCode.ErrLoadDll:
                    {
                        return "PC-Software: erreur lors du chargement du DLL";
                    }
                case ErrorCode.ErrServerDisconnected:
                    {
                        return "PC-Software: le serveur a mis fin à la connexion";
                    }
                case ErrorCode.ErrFileFormat:
                    {
                        return "Format de fichier incorrect";
                    }
                case ErrorCode.ErrFileWrite:
                    {
                        return "Erreur lors de l'écriture d'un fichier";
                    }
                case ErrorCode.ErrFileRead:
                    {
                        return "Erreur lors de la lecture d'un fichier";
                    }
                case ErrorCode.ErrFileExist:
                    {
                        return "Fichier non trouvé";
                    }
                // Unlike the German table, this file code carries the "PC-Software:" prefix.
                case ErrorCode.ErrFileMaxOpen:
                    {
                        return "PC-Software: le nombre maximal de fichiers est ouvert";
                    }
                case ErrorCode.ErrMemory:
                    {
                        return "PC-Software: mémoire insuffisante";
                    }
                case ErrorCode.ErrVersion:
                    {
                        return "PC-Software: Contrôlez les versions!";
                    }
                // -30 and -32 both return "PC-Software: type d'appareil", just as the English and
                // Dutch tables also give them one shared text.
                case ErrorCode.ErrDevId:
                    {
                        return "PC-Software: type d'appareil";
                    }
                case ErrorCode.ErrSlaveNotConnected:
                    {
                        return "CB-BUS: l'esclave n'est pas connecté au maître";
                    }
                case ErrorCode.ErrWrongDevId:
                    {
                        return "PC-Software: type d'appareil";
                    }
                case ErrorCode.ErrTcpip:
                    {
                        return "TCPIP";
                    }
                case ErrorCode.ErrIntNoDeviceFound:
                    {
                        return "Interface: aucun appareil trouvé";
                    }
                // The socket texts from here to -44 are French, unlike the three other tables.
                case ErrorCode.ErrSocketSubsystem:
                    {
                        return "Socket: sous système réseau défaillant";
                    }
                case ErrorCode.ErrSocketAddress:
                    {
                        return "Socket: adresse déjà utilisée";
                    }
                case ErrorCode.ErrSocketOperation:
                    {
                        return "Socket: Autre opération en cours";
                    }
                case ErrorCode.ErrSocketResources:
                    {
                        return "Socket: Ressources insuffisantes";
                    }
                case ErrorCode.ErrSocketNotSocket:
                    {
                        return "Socket: N'est pas un accès";
                    }
                case ErrorCode.ErrSocketShutdown:
                    {
                        return "Socket: Socket a été arrêté";
                    }
                // -41 describes an aborted connection here, whereas the other tables speak of
                // truncated data.
                case ErrorCode.ErrSocketConnection:
                    {
                        return "Socket: connexion  abandonnée";
                    }
                case ErrorCode.ErrSocketReset:
                    {
                        return "Socket: réinitialisation connexion";
                    }
                case ErrorCode.ErrSocketTimeout:
                    {
                        return "Socket: temps dépassé";
                    }
                // Unlike the other three tables, this socket-unknown text has no leading space.
                case ErrorCode.ErrSocketUnknown:
                    {
                        return "Socket: Erreur système inconnue";
                    }
                case ErrorCode.ErrNoNetbyters:
                    {
                        return "aucun NetBiter trouvé";
                    }
                case ErrorCode.ErrAuthorization:
                    {
                        return "autorisation d'accès";
                    }
                case ErrorCode.ErrEingabe:
                    {
                        return "Entrée incorrecte";
                    }
                case ErrorCode.ErrUsbStall:
                    {
                        return "USB: l'appareil  a interrompu la communication";
                    }
                case ErrorCode.ErrWrongSystem:
                    {
                        return "Le système ne correspond pas aux appareils attachés";
                    }
                    case ErrorCode.ErrOpenDatabase:
                    {
                        return "Erreur en ouvrant la base de données";
                    }
                    case ErrorCode.ErrWrongLoggerData:
                    {
                        return "Les données d'enregistreur sont incorrectes";
                    }
                    case ErrorCode.ErrNoDatas:
                    {
                        return "Aucunes données disponibles";
                    }
                    case ErrorCode.ErrDataBaseInstalled:            
                    {
                        return "Aucune base de données installée";
                    }
                    case ErrorCode.ErrCommunicationBlocked:
                    {
                        return "Communication bloquée";
                    }
                    case ErrorCode.ErrNoFtpServer:
                    {
                        return "Aucun ftp server disponible";
                    }
                    case ErrorCode.ErrFileName:
                    {
                        return "Nom de fichier incorrect";
                    }
                    case ErrorCode.ErrSecurity:
                    {
                        return "Sécurité";
                    }
                    case ErrorCode.ErrNullValue:
                    {
                        return "La valeur est nulle";
                    }
                    case ErrorCode.ExecuteQuery:
                    {
                        return "Erreur lors de l'execution de la requete";
                    }
                    case ErrorCode.DataBaseError:
                    {
                        return "Erreur de la base de donnees";
                    }
                    case ErrorCode.DataBaseUpdateError:
                    {
                        return "Erreur lors de la mise a jour de la base de donnees";
                    }
                    case ErrorCode.InvalidTable:
                    {
                        return "Table invalide";
                    }
                    case ErrorCode.ErrMySqlNotPresent:
                    {
                        return "Le pilote MySql est absent";
                    }
                    case ErrorCode.ErrFtp:
                    {
                        return "Erreur FTP";
                    }
                    // "erreur inconnue" is returned for integers that name no member; it differs
                    // from the Modbus -16 text above.
                    default:
                    {
                        return "erreur inconnue";
                    }
            }
        }

        /// <summary>
        /// Dutch table: translates most texts but returns English for the socket codes -35 to -44,
        /// for the Modbus unknown-code text -16 and for the default, which matches the English
        /// table's "unknown Error".
        /// </summary>
        private static string GetDutchErrorMessage(ErrorCode errCode)
        {
             switch (errCode)
            {
                case ErrorCode.ErrCancel:
                    {
                      return "Afbreken";
                    }
                case ErrorCode.ErrOk:
                    {
                      return "Geen fouten";
                    }
                case ErrorCode.ErrIntInitialize:
                    {
                      return "Interface is niet geïnitialiseerd";
                    }
                // -2, -3 and -4 share the one text "Instrument antwoordt niet", as they share one
                // text in the English table.
                case ErrorCode.ErrIntCommunication:
                    {
                      return "Instrument antwoordt niet";
                    }
                case ErrorCode.ErrIntTelegram:
                    {
                      return "Instrument antwoordt niet";
                    }
                case ErrorCode.ErrIntTimeout:
                    {
                      return "Instrument antwoordt niet";
                    }
                case ErrorCode.ErrIntCable:
                    {
                      return "Kabel niet aangesloten";
                    }
                case ErrorCode.ErrIntCrc:
                    {
                      return "Checksum";
                    }
                case ErrorCode.ErrIntDeviceOff:
                    {
                      return "Instrument is niet ingeschakeld";
                    }
                case ErrorCode.ErrIntMirror:
                    {
                      return "Spiegeling van gezonden tekens";
                    }
                case ErrorCode.ErrIllegalFunction:
                    {
                      return "Modbus:    Functiecode niet ondersteund";
                    }
                case ErrorCode.ErrIllegalAddress:
                    {
                      return "Modbus:    Foutief geheugenadres";
                    }
                case ErrorCode.ErrSlaveFailure:
                    {
                      return "Modbus:    Interne instrumentenfout";
                    }
                case ErrorCode.ErrAcknowledge:
                    {
                      return "Modbus:    Acknowledge";
                    }
                case ErrorCode.ErrSlaveBusy:
                    {
                      return "Modbus:    Instrument is niet bereid";
                    }
                case ErrorCode.ErrMemParity:
                    {
                      return "Modbus:    Memory Parity Error";
                    }
                case ErrorCode.ErrGatewayTarget:
                    {
                        // Gateway Target Device ist vorhanden und hat nicht geantwortet
                        return "Modbus:    Gateway Target Device";
                    }
                // English wording here, identical to the English table's -16 text.
                case ErrorCode.ErrUnknownErr:
                    {
                      return "Modbus:    unknown errorcode";
                    }
                case ErrorCode.ErrDeviceMissing:
                    {
                      return "Tenminste 1 instrument antwoordt niet";
                    }
                case ErrorCode.ErrUnexpectedDevice:
                    {
                      return "Onverwacht instrument";
                    }
                case ErrorCode.ErrSoftware:
                    {
                      return "Fout in de software";
                    }
                case ErrorCode.ErrPcpars:
                    {
                      return "Foutieve parameterwaarde";
                    }
                case ErrorCode.ErrLoadDll:
                    {
                      return "Fout bij het lezen van de dll";
                    }
                case ErrorCode.ErrServerDisconnected:
                    {
                      return "Server heeft verbinding afgebroken";
                    }
                case ErrorCode.ErrFileFormat:
                    {
                      return "Verkeerd bestandsformaat";
                    }
                case ErrorCode.ErrFileWrite:
                    {
                      return "Fout bij het schrijven van een bestand";
                    }
                case ErrorCode.ErrFileRead:
                    {
                      return "Fout bij het lezen van een bestand";
                    }
                case ErrorCode.ErrFileExist:
                    {
                      return "Bestand niet gevonden";
                    }
                case ErrorCode.ErrFileMaxOpen:
                    {
                      return "Maximale aantal bestanden is geopend";
                    }
                case ErrorCode.ErrMemory:
                    {
                      return "Te weinig geheugen";
                    }
                case ErrorCode.ErrVersion:
                    {
                      return "De versie's controleren, a.u.b.";
                    }
                case ErrorCode.ErrDevId:
                    {
                      return "Type instrument";
                    }
                case ErrorCode.ErrSlaveNotConnected:
                    {
                        return "Slave is niet aan de master aangesloten";
                    }
                case ErrorCode.ErrWrongDevId:
                    {
                      return "Type instrument";
                    }
                case ErrorCode.ErrTcpip:
                    {
                      return "TCPIP";
                    }
                case ErrorCode.ErrIntNoDeviceFound:
                    {
                      return "Geen instrument gevonden";
                    }
                // From here to -44 the socket texts are the same English strings as in the German
                // and English tables.
                case ErrorCode.ErrSocketSubsystem:
                    {
                        return "Socket: The network subsystem has failed.";
                    }
                case ErrorCode.ErrSocketAddress:
                    {
                        return "Socket: Socket address is already in use ";
                    }
                case ErrorCode.ErrSocketOperation:
                    {
                        return "Socket: Another Windows Socket Operation is in Progress. ";
                    }
                case ErrorCode.ErrSocketResources:
                    {
                        return "Socket: Not Enough Available Socket Resources.";
                    }
                case ErrorCode.ErrSocketNotSocket:
                    {
                        return "Socket: Not a Socket.";
                    }
                case ErrorCode.ErrSocketShutdown:
                    {
                        return "Socket: The Socket has been Shutdown.";
                    }
                case ErrorCode.ErrSocketConnection:
                    {
                        return "Socket: The data was to large to fit in the specified buffer and has been truncated.";
                    }
                case ErrorCode.ErrSocketReset:
                    {
                        return "Socket: The connection was reset by the remote site. ";
                    }
                case ErrorCode.ErrSocketTimeout:
                    {
                        return "Socket: The connection timed out.";
                    }
                case ErrorCode.ErrSocketUnknown:
                    {
                        return " Socket: Unknown System Error.";
                    }
                case ErrorCode.ErrNoNetbyters:
                    {
                      return "Geen NetBiter gevonden";
                    }
                case ErrorCode.ErrAuthorization:
                    {
                      return "Toegangsbevoegdheid";
                    }
                case ErrorCode.ErrEingabe:
                    {
                      return "Onjuiste input";
                    }
                case ErrorCode.ErrUsbStall:
                    {
                      return "USB: De omvormer heeft de communication onderbroken";
                    }
                case ErrorCode.ErrWrongSystem:
                    {
                      return "Het systeem komt niet overeen met de aangesloten omvormers";
                    }
                    case ErrorCode.ErrOpenDatabase:
                    {
                      return "Fout bij het openen van de databank";
                    }
                    case ErrorCode.ErrWrongLoggerData:
                    {
                      return "De loggergegevens zijn onjuist";
                    }
                case ErrorCode.ErrNoDatas:
                    {
                      return "Geen beschikbare datas";
                    }
                    case ErrorCode.ErrDataBaseInstalled:
                    {
                      return "Geen geïnstalleerdd Gegevensbestand";
                    }
                    case ErrorCode.ErrCommunicationBlocked:
                    {
                      return "De mededeling wordt geblokkeerd";
                    }
                    case ErrorCode.ErrNoFtpServer:
                    {
                      return "Geen beschikbare Server van FTP";
                    }
                    case ErrorCode.ErrFileName:
                    {
                      return "Verkeerde bestandsnaam";
                    }

                    case ErrorCode.ErrSecurity:
                    {
                        return "Veiligheid";
                    }
                    case ErrorCode.ErrNullValue:
                    {
                      return "Waarde null";
                    }
                    case ErrorCode.ExecuteQuery:
                    {
                      return "Fout bij het uitvoeren van de databankopdracht";
                    }
                    case ErrorCode.DataBaseError:
                    {
                      return "Databankfout";
                    }
                    case ErrorCode.DataBaseUpdateError:
                    {
                      return "Fout bij het bijwerken van de databank";
                    }
                    case ErrorCode.InvalidTable:
                    {
                      return "Ongeldige tabel";
                    }
                    case ErrorCode.ErrMySqlNotPresent:
                    {
                      return "Het MySql stuurprogramma ontbreekt";
                    }
                    case ErrorCode.ErrFtp:
                    {
                        return "FTP-fout";
                    }
                    // Falls back to the English default text, so an integer that names no member
                    // reads the same in Dutch and English.
                    default:
                    {
                      return "unknown Error";
                    }

            }
        }

        #endregion


        /// <summary>
        /// Dispatches to one language table by languageType and returns its text unchanged.
        /// English, German, French and Dutch each have a case; Spanish and any integer cast to
        /// ErrorLanguage outside 0 to 4 take the English table, e.g. (ErrIntCable,
        /// (ErrorLanguage)9) returns "cable is  not attached".
        /// </summary>
        public static string GetErrorMessage(ErrorCode errCode, ErrorLanguage languageType)
        {
            // Only languageType is switched on here; errCode is passed through unchecked, and a
            // value that names no member is handled by the chosen table's default branch.
            switch (languageType)
            {
                case ErrorLanguage.English:
                    {
                        return GetEnErrorMessage(errCode);
                    }
                case ErrorLanguage.German:
                    {
                        return GetDeErrorMessage(errCode);
                    }
                case ErrorLanguage.French:
                    {
                        return GetFrErrorMessage(errCode);
                    }
                case ErrorLanguage.Dutch:
                    {
                        return GetDutchErrorMessage(errCode);
                    }
                // Reached by ErrorLanguage.Spanish and by out-of-range values; with English as
                // fallback and every table ending in a default, this method never returns null or
                // throws for any value of these two enum types.
                default:
                    {
                        return GetEnErrorMessage(errCode);
                    }
            }
        }


        /// <summary>
        /// Composes "device: message: info" around the two-argument lookup, leaving out each extra
        /// part that is null or empty. Example: ("VR660", ErrFileRead, English, "data.csv") gives
        /// "VR660: Error while reading a file: data.csv", and with both extras null it gives only
        /// "Error while reading a file".
        /// </summary>
        public static string GetErrorMessage(string deviceName, ErrorCode errCode, ErrorLanguage languageType, string ErrorInfo)
        {
            // The translated base text is fetched first so both additions wrap it; the device name
            // and info are inserted as given and never translated.
            string strError = GetErrorMessage(errCode, languageType);
            // IsNullOrEmpty treats null and "" alike but lets whitespace through, so a device name
            // of " " still yields " : message".
            if (!string.IsNullOrEmpty(deviceName))
            {
                strError = deviceName + ": " + strError;
            }

            // The info is joined after the device prefix is in place, so it always lands at the
            // end; an info without a device name gives "message: info".
            if (!string.IsNullOrEmpty(ErrorInfo))
            {
                strError = strError + ": " + ErrorInfo;
            }
            return strError;

        }



    }
}
