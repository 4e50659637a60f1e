namespace GameDataEditor
{
	/// <summary>The three knights (by hash code) sent to the stone mine.</summary>
	public class GDEStoneTeamData : GDERecord
	{
		public GDEStoneTeamData(string key) : base(key, "StoneTeam")
		{
		}

		public int knight1Hashcode { get { return GetInt("knight1Hashcode"); } set { SetInt("knight1Hashcode", value); } }
		public int knight2Hashcode { get { return GetInt("knight2Hashcode"); } set { SetInt("knight2Hashcode", value); } }
		public int knight3Hashcode { get { return GetInt("knight3Hashcode"); } set { SetInt("knight3Hashcode", value); } }
	}
}
