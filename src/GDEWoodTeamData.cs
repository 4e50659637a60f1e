namespace GameDataEditor
{
	/// <summary>The three knights (by hash code) sent to the wood mine.</summary>
	public class GDEWoodTeamData : GDERecord
	{
		public GDEWoodTeamData(string key) : base(key, "WoodTeam")
		{
		}

		public int knight1Hashcode { get { return GetInt("knight1Hashcode"); } set { SetInt("knight1Hashcode", value); } }
		public int knight2Hashcode { get { return GetInt("knight2Hashcode"); } set { SetInt("knight2Hashcode", value); } }
		public int knight3Hashcode { get { return GetInt("knight3Hashcode"); } set { SetInt("knight3Hashcode", value); } }
	}
}
