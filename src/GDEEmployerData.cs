namespace GameDataEditor
{
	/// <summary>One recruit slot of the hire panel: the offered knight, its star and exp, and whether it was hired.</summary>
	public class GDEEmployerData : GDERecord
	{
		public GDEEmployerData(string key) : base(key, "Employer")
		{
		}

		public int employerId { get { return GetInt("employerId"); } set { SetInt("employerId", value); } }
		public int employerLv { get { return GetInt("employerLv"); } set { SetInt("employerLv", value); } }
		public int employerExp { get { return GetInt("employerExp"); } set { SetInt("employerExp", value); } }
		public bool isHired { get { return GetBool("isHired"); } set { SetBool("isHired", value); } }
		public string n_employerExp { get { return GetString("n_employerExp"); } set { SetString("n_employerExp", value); } }
	}
}
