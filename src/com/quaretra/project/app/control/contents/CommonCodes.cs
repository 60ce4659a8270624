namespace com.quaretra.project.app.control.contents
{
	/// <summary> Codes of the CommonData table (CommonControl.GetValue). </summary>
	public enum CommonCodes
	{
		STARLEAGUE_PLAY_FREE_COUNT = 1,
		STARLEAGUE_PLAY_FEE_COST_NUMBER = 2,
		/// <summary> 3: rhythm point, otherwise diamond. </summary>
		STARLEAGUE_PLAY_FEE_TYPE = 3,
		/// <summary> One value per play count. </summary>
		STARLEAGUE_PLAY_FEE_COST = 4,
		STARLEAGUE_HEADPHONE_USE = 5,
		/// <summary> Album change bonus scores: ChangeAlbum01 + index. </summary>
		ChangeAlbum01 = 11,
	}
}
