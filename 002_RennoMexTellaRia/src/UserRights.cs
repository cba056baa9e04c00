/*
 * Reports whether the current Windows user holds built-in roles and has read, write or create
 * rights on the application's startup folder, the local application data folder and the current
 * user's SOFTWARE registry key. The constructor captures the identity, principal, folders and
 * registry key once, and every property then evaluates its check on each read. File and registry
 * checks share one rule: scan the ACL for entries naming the user's SID or one of their groups,
 * and grant only if some Allow entry covers every requested bit and no matching Deny entry does.
 */
using System;

using System.Security.Principal;

using System.Security.AccessControl;

using System.IO;

using System.Windows.Forms;

using Microsoft.Win32;

namespace RennoMex.TellaRia
{
	public class UserRights
	{

		/// <summary>
		/// Set in the constructor; stays null if any step there throws, since the exception is
		/// swallowed.
		/// </summary>
		private WindowsIdentity user;

		private WindowsPrincipal principal;

		private WindowsIdentity usridentity;

		private DirectoryInfo applicationdirectory;

		private DirectoryInfo usersettingdirectory;

		private RegistryKey regkey;

		public bool IsAdmin
		{
			get { return IsBuiltInRole(WindowsBuiltInRole.Administrator); }
		}

		public bool IsPowerUser
		{
			get { return IsBuiltInRole(WindowsBuiltInRole.PowerUser); }
		}

		public bool IsReplicator
		{
			get { return IsBuiltInRole(WindowsBuiltInRole.Replicator); }
		}

		public bool IsUser
		{
			get { return IsBuiltInRole(WindowsBuiltInRole.User); }
		}

		public bool IsGuest
		{
			get { return IsBuiltInRole(WindowsBuiltInRole.Guest); }
		}

		public bool IsSystemOperator
		{
			get { return IsBuiltInRole(WindowsBuiltInRole.SystemOperator); }
		}

		public String Name
		{
			get { return usridentity.Name; }
		}

		public bool HasApplicationFileReadAccess
		{
			get { return CheckFileAccess(applicationdirectory, FileSystemRights.Read); }
		}

		public bool HasApplicationFileWriteAccess
		{
			get { return CheckFileAccess(applicationdirectory, FileSystemRights.Write); }
		}

		public bool HasApplicationCreateDirectoryAccess
		{
			// On a directory, AppendData is the right to create subdirectories, so it stands for
			// create-directory access.
			get { return CheckFileAccess(applicationdirectory, FileSystemRights.AppendData); }
		}

		public bool HasSettingFileReadAccess
		{
			get { return CheckFileAccess(usersettingdirectory, FileSystemRights.Read); }
		}

		public bool HasSettingFileWriteAccess
		{
			get { return CheckFileAccess(usersettingdirectory, FileSystemRights.Write); }
		}

		public bool HasSettingCreateDirectoryAccess
		{
			get { return CheckFileAccess(usersettingdirectory, FileSystemRights.AppendData); }
		}

		public bool HasRegistryReadAccess
		{
			// ExecuteKey carries the same bits as ReadKey, so this tests ordinary key reading.
			get { return CheckRegistryAccess(RegistryRights.ExecuteKey); }
		}

		public bool HasRegistryWriteAccess
		{
			get { return CheckRegistryAccess(RegistryRights.WriteKey); }
		}

		public bool HasRegistryCreateKeyAccess
		{
			get { return CheckRegistryAccess(RegistryRights.CreateSubKey); }
		}

		/// <summary>
		/// Each step runs in order inside one try, so a failure leaves that field and all later
		/// ones null.
		/// </summary>
		public UserRights()
		{
			try
			{
				user = WindowsIdentity.GetCurrent();
				principal = new WindowsPrincipal(user);
				usridentity = (WindowsIdentity)principal.Identity;
				applicationdirectory = new DirectoryInfo(Application.StartupPath);
				regkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE");
				usersettingdirectory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Returns false when the identity could not be captured, so a failed constructor reads as
		/// no access.
		/// </summary>
		private bool CheckFileAccess(DirectoryInfo directory, FileSystemRights FileRights)
		{
			if (user == null || principal == null)
			{ return false; }
			//else
			AuthorizationRuleCollection Rules = directory.GetAccessControl().GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
			// Both flags come from the whole ACL, explicit and inherited, so one matching Deny
			// anywhere wins over any number of Allows.
			bool allow = false;
			bool deny = false;
			for (int i = 0; i < Rules.Count; i++)
			{
				FileSystemAccessRule Rule = (FileSystemAccessRule)Rules[i];
				// A rule applies if its SID is the user's own or a group the principal belongs to.
				if (( (user.User.Equals(Rule.IdentityReference)) || (principal.IsInRole((SecurityIdentifier)(Rule.IdentityReference)))))
				{
					if ((Rule.AccessControlType).Equals(AccessControlType.Deny))
					{ if ((Rule.FileSystemRights & (FileRights)) == (FileRights))
						{
							deny = true;
						}
					}
					else if ((Rule.AccessControlType).Equals(AccessControlType.Allow))
					{ if ((Rule.FileSystemRights & (FileRights)) == (FileRights))
						{
							allow = true;
						}
					}
				}
			}
			if (allow & !deny)
			{ return true; }
			//else
			return false;
		}

		
		public bool CheckRegistryAccess(RegistryRights RegRights)
		{
			// A null key, from a failed open, means no access.
			if (regkey == null)
			{ return false; }
			//else
			RegistrySecurity Seg = regkey.GetAccessControl();
			AuthorizationRuleCollection Rules = Seg.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
			bool allow = false;
			bool deny = false;
			foreach (RegistryAccessRule Rule in Rules)
			{
				if (( (user.User.Equals(Rule.IdentityReference)) || (principal.IsInRole((SecurityIdentifier)(Rule.IdentityReference)))))
				{
					if ((Rule.AccessControlType).Equals(AccessControlType.Deny))
					{ if ((Rule.RegistryRights & (RegRights)) == (RegRights))
						{
							deny = true;
						}
					}
					else if ((Rule.AccessControlType).Equals(AccessControlType.Allow))
					{ if ((Rule.RegistryRights & (RegRights)) == (RegRights))
						{
							allow = true;
						}
					}
				}
			}
			if (allow & !deny)
			{ return true; }
			//else
			return false;
		}

		/// <summary>
		/// Returns false rather than throwing when the principal was not created.
		/// </summary>
		public bool IsBuiltInRole(WindowsBuiltInRole Role)
		{
			if (principal == null)
			{ return false; }
			//else
			return principal.IsInRole(Role);
		}

		/// <summary>
		/// Requires application-folder read plus all setting-folder and registry checks;
		/// application-folder write and create-directory rights are not part of the test.
		/// </summary>
		public bool IsRightOK()
		{
			if (this.HasApplicationFileReadAccess && this.HasSettingFileReadAccess && this.HasSettingFileWriteAccess && this.HasSettingCreateDirectoryAccess && this.HasRegistryReadAccess && this.HasRegistryWriteAccess && this.HasRegistryCreateKeyAccess )
			{ return true; }
			//else
			return false;
		}
	}
}
