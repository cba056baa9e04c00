/*
 * Builds logger exceptions that carry an error code, extra info, an inner exception and a message
 * language taken from the current UI language. The static helpers create the exception and record
 * it with ErrorLogger, and the Throw variants then throw it. The WebException overload first maps
 * the FTP status to an error code.
 */
using System;

using System.Windows.Forms;
using System.Net;

using RennoMex.Interface;
using RennoMex.Data;
using RennoMex.CommonLib;
using RennoMex.Language;

namespace RennoMex.Device
  {

  public class LoggerException : ErrorExeption
    {
    public LoggerException()
      : base()
      {
      }
    /// <summary>
    /// The inner exception is an empty new Exception, so it is never null.
    /// </summary>
    public LoggerException(ErrorCode errorNumber)
      : base()
      {
      this.ErrorCode = errorNumber;
      this.LowLewelException = new Exception();
      SetLanguage();
      }
    public LoggerException(ErrorCode errorNumber, string ErrorInfo, Exception lowLevelException)
      : base()
      {
      this.ErrorCode = errorNumber;
      this.ErrorInfo = ErrorInfo;
      // Without a cause, one is made from ErrorInfo, so an inner exception always exists.
      if (lowLevelException == null)
        {
        this.LowLewelException = new Exception (ErrorInfo);
        }
      else
        {
        this.LowLewelException = lowLevelException;
        }
      SetLanguage();
      }

    /// <summary>
    /// Records the error under the Action from exceptionInfo before returning, so the exception is
    /// already logged when a caller throws it.
    /// </summary>
    public static LoggerException GenerateLoggerDataError (DeviceTypeEnum deviceType, ParameterGroupEnum SubType, string exceptionData, Exception lowLevelException,
               ErrorCode errorCode, ExceptionInfo exceptionInfo)
      {
      LoggerException loggerException = new LoggerException (errorCode, exceptionInfo.Info, lowLevelException);
      loggerException.Action = exceptionInfo.Action;
      ErrorLogger.AppendErrorInfo (loggerException.Action, loggerException, deviceType, exceptionInfo.DeviceName, exceptionData);
      return loggerException;
      }

    public static void ThrowLoggerDataError (DeviceTypeEnum deviceType, ParameterGroupEnum SubType, string exceptionData, Exception lowLevelException, 
               ErrorCode errorCode, ExceptionInfo exceptionInfo)
      {
      LoggerException loggerException = GenerateLoggerDataError (deviceType, SubType, exceptionData, lowLevelException,
                              errorCode, exceptionInfo);
      throw loggerException;
      }

    public static void ThrowLoggerDataError (WebException webEx, ExceptionInfo exceptionInfo)
      {
      FtpWebResponse webResponse = webEx.Response as FtpWebResponse;
      ErrorCode errorCode;
      // A response that is not FTP, or no response at all, counts as Undefined and so maps to
      // ErrFtp.
      FtpStatusCode statusCode = (webResponse != null) ? webResponse.StatusCode : FtpStatusCode.Undefined;
      switch (statusCode)
        {
        // These five statuses are reported as ErrNoFtpServer, and any other status gives ErrFtp.
        case FtpStatusCode.ServiceNotAvailable:
        case FtpStatusCode.CommandNotImplemented:
        case FtpStatusCode.BadCommandSequence:
        case FtpStatusCode.NotLoggedIn:
        case FtpStatusCode.ActionNotTakenFileUnavailable:
          errorCode = ErrorCode.ErrNoFtpServer;
          break;

        default:
          errorCode = ErrorCode.ErrFtp;
          break;
        }
      LoggerException loggerException = new LoggerException (errorCode, exceptionInfo.Info, webEx);
      // The server's status text is kept only when there is an FTP response.
      if (webResponse != null)
        {
        loggerException.Response = webResponse.StatusDescription;
        }
      ErrorLogger.AppendErrorInfo (ErrorAction.ProgramAction, loggerException, DeviceTypeEnum.PcDevice, exceptionInfo.DeviceName);
      throw loggerException;
      }

    protected void SetLanguage()
      {
      switch (Sprache.LanguageType)
        {
        case LanguageType.German:
          this.Language = ErrorLanguage.German;
          break;
        case LanguageType.English:
          this.Language = ErrorLanguage.English;
          break;
        case LanguageType.French:
          this.Language = ErrorLanguage.French;
          break;
        // Languages without a mapping get the enum's zero value.
        default:
          this.Language = default (ErrorLanguage);
          break;
        }
      }
    }
  }
