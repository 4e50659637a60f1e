/*
 * Three int slots, each holding a knight's hash code, read and written through GetInt and SetInt
 * under names matching the properties.
 */
namespace GameDataEditor
{
	/// <summary>The three knights (by hash code) on the employee team.</summary>
	public class GDEEmployeeTeamData : GDERecord
	{
		public GDEEmployeeTeamData(string key) : base(key, "EmployeeTeam")
		{
		}

		/// <summary>
		/// The team is three fixed fields rather than a list, so a fourth member has no field to go
		/// in.
		/// </summary>
		public int employee1Hashcode { get { return GetInt("employee1Hashcode"); } set { SetInt("employee1Hashcode", value); } }
		public int employee2Hashcode { get { return GetInt("employee2Hashcode"); } set { SetInt("employee2Hashcode", value); } }
		public int employee3Hashcode { get { return GetInt("employee3Hashcode"); } set { SetInt("employee3Hashcode", value); } }
	}
}
