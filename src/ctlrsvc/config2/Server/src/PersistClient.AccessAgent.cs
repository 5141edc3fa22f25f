using System;
using System.Linq;
using Ixvera.ctlrsvc.Persist.Types;
using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>Functions to interact with the Persist library.</summary>
	public partial class PersistClient
	{
		/// <summary>
		/// Returns the type of the license binding for the specified user id.
		/// </summary>
		/// <param name="userId">User id whose license binding type needs to be known.</param>
		/// <returns>License binding type of specified <paramref name="userId"/>.
		/// </returns>
		public LicenseBindingType GetSamBindingType(int userId)
		{
			// First() throws InvalidOperationException when no child resource has this user id; if
			// several match, only the first one's binding type is returned.
			var license = mUserList.GetAllChildResources().Where(r =>
				r.GetIntAttribute(13) == userId).Select(r =>
					GetAaLicenseBindingType((RemLicenseBindingTypeEnum)r.GetIntAttribute(
						1373))).First();

			return license;
		}

		private LicenseBindingType GetAaLicenseBindingType(
			RemLicenseBindingTypeEnum remValue)
		{
			switch (remValue)
			{
				case RemLicenseBindingTypeEnum.None:
					return LicenseBindingType.None;

				case RemLicenseBindingTypeEnum.Hardware:
					return LicenseBindingType.SerialNumber;

				case RemLicenseBindingTypeEnum.Hash:
					return LicenseBindingType.HardwareHash;

				// The throw after Fatal gives the compiler a value-less exit on every path, and
				// still stops execution if Fatal ever returns.
				default:
					Dus.Fatal("Unexpected value RemLicenseBindingTypeEnum." + remValue);
					throw new Exception();
			}
		}

		private RemUserNameEnum GetRemEnum()
		{
			return RemUserNameEnum.Custom;
		}

		private bool UserNameEquals(Ixvera.IFace.Persisti.IResource rem)
		{
			return rem.GetIntAttribute(14) ==
				(int)GetRemEnum();
		}

		/// <summary>
		/// Returns the user id of the AccessAgent user that has a custom user name.
		/// </summary>
		/// <param name="found">On successful completion, set to <c>true</c>
		/// if matching user is found, set to <c>false</c> otherwise.</param>
		/// <returns>User id of the matching user if it is found,
		/// <c>0</c> otherwise</returns>
		public int GetUserId(out bool found)
		{
			Dus.Trace2("");
			// ids is a deferred query, so each Count(), the Join and FirstOrDefault enumerate the
			// child resources again.
			var ids = mUserList.GetAllChildResources().Where(r => UserNameEquals(r)).
				Select(r => r.GetIntAttribute(13));
			Dus.Assert(ids.Count() == 0 || ids.Count() == 1,
				"UserName + CustomUserName combination must be unique");

			found = ids.Count() > 0;
			Dus.Trace2(String.Format("found = {0} ids = [{1}]", found, String.Join(",", ids)));

			// With no match this yields default(int), 0, as documented.
			return ids.FirstOrDefault();
		}

		/// <summary>
		/// Returns the SAM id of AccessAgent user that has specified user id.
		/// </summary>
		/// <param name="userId">User id whose SAM id needs to be known.</param>
		/// <returns>SAM id of specified <paramref name="userId"/>.</returns>
		public int GetSamId(int userId)
		{
			// First() throws InvalidOperationException when no child resource has this user id.
			var samId = mUserList.GetAllChildResources().Where(r =>
				r.GetIntAttribute(13) == userId).Select(r =>
					r.GetIntAttribute(1357)).First();
			return samId;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public PersistClient()
		{
		}
	}
}
