/*
 * Defines the exception raised for interface errors. It stores an error code, picks the text
 * language from the application's language setting and wraps its own message in an inner
 * exception. ThrowInterfaceException builds one from a code and device details, attaches the
 * response buffer as hex text, writes it to the error log and throws it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using RennoMex.CommonLib;

namespace RennoMex.Interface
{
    [Serializable()]
    public class InterfaceExeption : ErrorExeption
    {
        public InterfaceExeption()
        {
        }

        public InterfaceExeption(ErrorCode errorNumber)
        {
            // ErrorCode and Language are both assigned before this.Message is read for
            // LowLewelException.
            base.ErrorCode = errorNumber;
            SetLanguage();
            base.LowLewelException = new System.Exception(this.Message);
        }

        protected void SetLanguage()
        {
            // German, French and Spanish map one to one; any other language type falls back to
            // English.
            switch (RennoMex.Language.Sprache.LanguageType)
            {
                case LanguageType.German:
                    base.Language = ErrorLanguage.German;
                    break;
                case LanguageType.French:
                    base.Language = ErrorLanguage.French;
                    break;
                case LanguageType.Spanish:
                    base.Language = ErrorLanguage.Spanish;
                    break;
                default:
                    base.Language = ErrorLanguage.English;
                    break;
            }
        }

        private static string GetBufferString(byte[] Buffer, RennoMex.CommonLib.ErrorCode errorCode)
        {
            StringBuilder sb = new StringBuilder(Buffer.Length * 2);
            // For the listed codes the response is reported as an empty string instead of hex.
            switch ((int)errorCode)
            {
                case -104:
                case -45:
                case -43:
                case -22:
                case -4:
                case -1:
                    return sb.ToString();
            }

            // convert buffer response to string
            foreach (byte b in Buffer)
            {
                // Each byte adds two lowercase hex digits, for example {0x0A, 0xFF} gives "0aff".
                // The check stops after the 128th byte, when the length reaches 256, so the text
                // never exceeds 256 characters.
                sb.AppendFormat("{0:x2}", b);
                if (sb.Length >= 255)
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Error Function for unmanaged DLLs - throws an InterfaceException
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="deviceType"></param>
        /// <param name="exceptionInfo"></param>
        /// <param name="responseBuffer">buffer giving more details about error occured</param>
        /// <param name="exceptionData"></param>
        public static void ThrowInterfaceException(ErrorCode errorCode, DeviceTypeEnum deviceType, ExceptionInfo exceptionInfo, byte[] responseBuffer, string exceptionData)
        {
            // exceptionInfo must not be null. The entry is logged before the throw, so it is
            // written even if a caller catches the exception, and the method never returns
            // normally.
            InterfaceExeption InterfaceException = new InterfaceExeption(errorCode);
            InterfaceException.ErrorInfo = exceptionInfo.Info;
            InterfaceException.DeviceName = exceptionInfo.DeviceName;
            InterfaceException.Action = ErrorAction.SHOW_MESSAGEBOX;
            if (responseBuffer != null)
                InterfaceException.Response = GetBufferString(responseBuffer, errorCode);
            // write error message to error.log
            ErrorLogger.AppendErrorInfo(ErrorAction.SHOW_MESSAGEBOX, InterfaceException, deviceType, exceptionInfo.DeviceName, exceptionData);
            throw InterfaceException;
        }

    }
}
