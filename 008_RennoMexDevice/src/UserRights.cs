/*
 * Holds a device user's name, password and current right, with helpers that derived classes use to
 * decode names from device buffers and check credentials. The base read does nothing and reports
 * every right as enabled.
 */
using System;
using System.Text;

using RennoMex.Interface;
using RennoMex.CommonLib;

namespace RennoMex.Device
  {
  public class UserRights
    {
    protected DeviceTypeEnum devicetype;
    protected UserRight currentuserright;
    protected String username;
    protected String password;

    public Boolean UserCorrect { get; set; }
    public Boolean Cancel { get; set; }


    public UserRight CurrentUserRight
      {
      get
        {
        return (currentuserright);
        }
      set
        {
        this.currentuserright = value;
        }
      }

    public DeviceTypeEnum  DeviceType
      {
      get
        {
        return devicetype;
        }
      set
        {
        this.devicetype = value;
        }
      }
    
    /// <summary>
    /// Copies at most dataLen bytes starting at dataIndex, stopping at the first zero byte, and
    /// decodes them as ASCII. For example, bytes 'A','B',0,'C' with length 4 give "AB".
    /// </summary>
    protected String GetStringFromBuffer (Byte[] dataBuffer, int dataIndex, int dataLen)
      {
      int actLen = 0;
      int i;
      for (i = 0; i < dataLen; i++)
        {
        if (dataBuffer[i + dataIndex] == 0)
          break;
        actLen++;
        }
      Byte[] data = new Byte[actLen];
      for (i = 0; i < actLen; i++)
        {
        data[i] = dataBuffer[i + dataIndex];
        }
      ASCIIEncoding asciiEncoding = new ASCIIEncoding();
      return (asciiEncoding.GetString (data));
      }

    /// <summary>
    /// Name and password must both match exactly. A mismatch drops the right to None, while a match
    /// leaves the current right unchanged.
    /// </summary>
    protected Boolean CheckUserPassword (String userName, String userPassword)
      {
      Boolean nameIsCorrect = this.username == userName && this.password == userPassword;
      if (!nameIsCorrect)
        {
        currentuserright = UserRight.None;
        }
      return (nameIsCorrect);
      }

    public virtual void ReadUserRight (DeviceInfo devInfo, BusSystem busSystem, String userName, String userPassword)
      {
      }
    public virtual Boolean IsRightEnabled (DeviceInfo devInfo, BusSystem busSystem)
      {
      return true;
      }
    }
  }
