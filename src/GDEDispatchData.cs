/*
 * Holds three resource stocks and three mine levels as six int fields, each a pass-through to
 * GetInt or SetInt under its own name.
 */
namespace GameDataEditor
{
	/// <summary>The mines: stock and level of wood, stone and copper.</summary>
	public class GDEDispatchData : GDERecord
	{
		public GDEDispatchData(string key) : base(key, "Dispatch")
		{
		}

		public int WoodNum { get { return GetInt("WoodNum"); } set { SetInt("WoodNum", value); } }
		public int StoneNum { get { return GetInt("StoneNum"); } set { SetInt("StoneNum", value); } }
		public int CopperNum { get { return GetInt("CopperNum"); } set { SetInt("CopperNum", value); } }
		/// <summary>
		/// Each mine level is stored apart from its stock, so writing WoodMineLv leaves WoodNum as
		/// it was.
		/// </summary>
		public int WoodMineLv { get { return GetInt("WoodMineLv"); } set { SetInt("WoodMineLv", value); } }
		public int StoneMineLv { get { return GetInt("StoneMineLv"); } set { SetInt("StoneMineLv", value); } }
		public int CopperMineLv { get { return GetInt("CopperMineLv"); } set { SetInt("CopperMineLv", value); } }
	}
}
