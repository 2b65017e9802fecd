/// <remarks> 
/// 
/// Cooperate with b-ZENRELOR.AddinsWrapper
/// </remarks> 
namespace mivoTro
{
	/// <summary>
	/// Virtual I/F class
	/// </summary>
	/// <remarks>
	/// Optimized for CAMERAPRO&SHUTTERPRO
	/// </remarks> 
	public interface IRelease
	{
		/// <summary>
		///Exposure/Operation time in seconds 
		/// </summary>
		/// <remarks>
		/// Operate any assigned operation for Cameral,Shutter,and such so forth.
		/// </remarks> 
		bool release(int sec);

		/// <summary>
		/// Connect/Shut Down  
		/// </summary>
		bool connect
		{
			// Both accessors belong to the contract, so every implementation must make connect
			// readable and writable.
			get;
			set;
		}


		/// <summary>
		/// show configuration window  
		/// </summary>
		bool setup();

		/// <summary>
		/// Escape DLL  
		/// </summary>
		void dispose();

		/// <summary>
		/// Filter No.
		/// </summary>
		/// <remarks>
		///for CAMERAPRO&SHUTTERPRO
		/// </remarks> 
		int filter
		{
			// Filter must likewise be both readable and writable in every implementation.
			get;
			set;
		}
	}
}
