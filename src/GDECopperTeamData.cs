namespace GameDataEditor
{
	/// <summary>The three knights (by hash code) sent to the copper mine.</summary>
	public class GDECopperTeamData : GDERecord
	{
		public GDECopperTeamData(string key) : base(key, "CopperTeam")
		{
		}

		public int knight1Hashcode { get { return GetInt("knight1Hashcode"); } set { SetInt("knight1Hashcode", value); } }
		public int knight2Hashcode { get { return GetInt("knight2Hashcode"); } set { SetInt("knight2Hashcode", value); } }
		public int knight3Hashcode { get { return GetInt("knight3Hashcode"); } set { SetInt("knight3Hashcode", value); } }
	}
}
