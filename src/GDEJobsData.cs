namespace GameDataEditor
{
	/// <summary>One job slot: its unlock level, the time its gold started to add up, and the gold gathered.</summary>
	public class GDEJobsData : GDERecord
	{
		public GDEJobsData(string key) : base(key, "Jobs")
		{
		}

		public int jobUnlockLv { get { return GetInt("jobUnlockLv"); } set { SetInt("jobUnlockLv", value); } }
		public int goldCurrNum { get { return GetInt("goldCurrNum"); } set { SetInt("goldCurrNum", value); } }
		public string goldAddStartTime { get { return GetString("goldAddStartTime"); } set { SetString("goldAddStartTime", value); } }
		public string n_goldCurrNum { get { return GetString("n_goldCurrNum"); } set { SetString("n_goldCurrNum", value); } }
	}
}
