namespace PritaNix.Interop {
	using System;
	using System.Runtime.InteropServices;
	using System.Security;

	/// <summary>
	/// Exposes methods that are used to enumerate, add, remove and otherwise manage the bands in a band site.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SuppressUnmanagedCodeSecurity,
	Guid("4CF504B0-DE96-11D0-8B3F-00A0C911E8E5")]
	internal interface IBandSite {

		/// <summary>
		/// Adds a new band to the band site.
		/// </summary>
		/// <param name="punk">Pointer reference to the interface to be added.</param>
		/// <returns>If successful, returns the ID of the new band. Otherwise, returns 0.</returns>
		[PreserveSig]
		int AddBand(IntPtr punk);

		/// <summary>
		/// Enumerates the bands in the band site (by their IDs).
		/// </summary>
		/// <param name="uBand">Starting position in the enumeration.</param>
		/// <param name="pdwBandID">Pointer to the output band identifier.</param>
		[PreserveSig]
		int EnumBands(int uBand, out int pdwBandID);

		/// <summary>
		///	Gets information about a band with reference to its ID.
		/// </summary>
		/// <param name="dwBandID">Identifier of the band.</param>
		/// <param name="ppstb">Pointer to the band's IDeskBand interface.</param>
		/// <param name="pdwState">The band's state. A combination of the DBIMASK enumeration values.</param>
		/// <param name="pszName">The band's name.</param>
		/// <param name="cchName">Pointer to the size of the buffer that receives the band's name by the length of characters.</param>
		[PreserveSig]
		int QueryBand(int dwBandID, out IDeskBand ppstb, out int pdwState, IntPtr pszName, int cchName);

		/// <summary>
		///	Sets the state of a band with respect to its ID or gives its current state.
		/// </summary>
		/// <param name="dwBandID">Band identifier.</param>
		/// <param name="dwState">The band's state. A combination of the DBIMASK enumeration values. Types of state information that can be set include the band's size and whether it is visible or not.</param>
		/// <param name="dwMask">A combination of the DBIMASK enumeration values.</param>
		[PreserveSig]
		int SetBandState(int dwBandID, int dwMask, int dwState);

		/// <summary>
		/// Removes a band with respect to its ID.
		/// </summary>
		/// <param name="dwBandID">Band identifier.</param>
		[PreserveSig]
		int RemoveBand(int dwBandID);

		/// <summary>
		/// Gets an object reference and interface pointer to a band.
		/// </summary>
		/// <param name="dwBandID">Band identifier.</param>
		/// <param name="riid">Reference to an interface the caller wants the band to implement. The values and their meanings are the same as those in the standard riid parameter for QueryInterface.</param>
		/// <param name="ppv">Receives the requested interface of the band object.</param>
		[PreserveSig]
		int GetBandObject(int dwBandID, [In,MarshalAs(UnmanagedType.LPStruct)] Guid riid,
			[MarshalAs(UnmanagedType.IUnknown)] out Object ppv);

		/// <summary>
		/// Sets the properties of a band site.
		/// </summary>
		/// <param name="pbsinfo">Points to an BANDSITEINFO structure that contains the information to set.</param>
		[PreserveSig]
		int SetBandSiteInfo([In]ref BANDSITEINFO pbsinfo);

		/// <summary>
		/// Gets the properties of a band site.
		/// </summary>
		/// <param name="pbsinfo">Points to an BANDSITEINFO structure that will receive information.</param>
		[PreserveSig]
		int GetBandSiteInfo(ref BANDSITEINFO pbsinfo);
	}
}
