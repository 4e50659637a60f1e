/*
 * A single int, forgeExp, read and written through GetInt and SetInt under its own name.
 */
namespace GameDataEditor
{
	/// <summary>The forge's exp.</summary>
	public class GDEForgeData : GDERecord
	{
		public GDEForgeData(string key) : base(key, "Forge")
		{
		}

		public int forgeExp { get { return GetInt("forgeExp"); } set { SetInt("forgeExp", value); } }
	}
}
