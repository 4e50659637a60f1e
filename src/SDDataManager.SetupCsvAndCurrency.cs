/*
 * Game-wide data access for a persistent singleton that wraps the saved player record
 * (playerData). It seeds first-run entries for achievements, NPCs, decorations, relics and job
 * slots. It reads, adjusts and persists currencies, counters, pass levels and equipment stacks. It
 * also loads design tables from CSV text assets and caches each known file in its own
 * dataListResult field. ReadFromCSV and ReadAnimFromCSV fill those caches on first use, and the
 * IELoadFileAsynchronously coroutine can fill them ahead of time. Achievement counters are updated
 * as side effects of the coin, gem and equipment methods, so those calls also move achievement
 * progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ooparts.pg;
using Stores;
using I2.Loc;
using CodeStage.AntiCheat.Storage;
using GameDataEditor;

public partial class SDDataManager : PersistentSingleton<SDDataManager>
{



    #region achievement

    /// <summary>
    /// Builds one achievement record per row of the achievement table, but only when the saved list
    /// is empty, so progress on an existing save is never reset. Each record is keyed "achievement"
    /// plus the row's id column; for example, id 3 gives key "achievement3" with its reward not yet
    /// received.
    /// </summary>
    public void setupAchievement()
    {

        // Every row must have an "id" column; the dictionary indexer throws if it is absent.
        List<Dictionary<string, string>> achievementDataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("achievement");

        if (playerData.achievements.Count == 0)
        {
            for (int i = 0; i < achievementDataList.Count; i++)
            {
                Dictionary<string, string> achievementDataTemp = achievementDataList[i];
                int id = getInteger(achievementDataTemp["id"]);
                GDEAchievementData achievementDataTempData = new GDEAchievementData("achievement" + id);

                achievementDataTempData.id = id;
                achievementDataTempData.isRewardReceived = false;

                playerData.achievements.Add(achievementDataTempData);
            }

            // Set_achievements is called once after all rows are added, which persists the whole
            // list in one write.
            playerData.Set_achievements();
        }

        // The counters object is created separately from the list, so a save that has achievements
        // but no counter record still gets one.
        if (playerData.achievementDatas == null)
        {
            playerData.achievementDatas = new GDEAchievementDataData("achievementData");
        }

    }

    #endregion



    #region equipment
    /// <summary>
    /// Each bag category below has a getter for its unlocked slot count and an adder that raises it
    /// by SDConstants.bagItemUnlockedNumPerTime per call, with no upper bound in this code.
    /// </summary>
    public int getHandheldUnlockedNum()
    {
        return playerData.handheldUnlockedNum;
    }

    public void addHandheldUnlockedNum()
    {
        playerData.handheldUnlockedNum += SDConstants.bagItemUnlockedNumPerTime;
    }

    public int getArmorUnlockedNum()
    {
        return playerData.armorUnlockedNum;
    }

    public void addArmorUnlockedNum()
    {
        playerData.armorUnlockedNum += SDConstants.bagItemUnlockedNumPerTime;
    }

    public int getStoneUnlockedNum()
    {
        return playerData.stoneUnlockedNum;
    }

    public void addStoneUnlockedNum()
    {
        playerData.stoneUnlockedNum += SDConstants.bagItemUnlockedNumPerTime;
    }

    public int getPotionUnlockedNum()
    {
        return playerData.potionUnlockedNum;
    }

    public void addPotionUnlockedNum()
    {
        playerData.potionUnlockedNum += SDConstants.bagItemUnlockedNumPerTime;
    }

    public int getMaterialUnlockedNum()
    {
        return playerData.materialUnlockedNum;
    }

    public void addMaterialUnlockedNum()
    {
        playerData.materialUnlockedNum += SDConstants.bagItemUnlockedNumPerTime;
    }

    #endregion

    #region achievement

    public List<GDEAchievementData> getAchievements()
    {
        return playerData.achievements;
    }

    public GDEAchievementDataData getAchievementData()
    {
        return playerData.achievementDatas;
    }

    /// <summary>
    /// Maps an achievement type name to its current progress value, and returns 0 for any name not
    /// listed here. Most types read a stored counter, but "castleLv" and "passLv" are computed from
    /// castle level and pass level at the time of the call.
    /// </summary>
    public int getAchievementDataByType(string type)
    {
        int result = 0;
        GDEAchievementDataData ad = playerData.achievementDatas;
        if (type == "login")
        {
            result = ad.login;
        }
        else if (type == "castleLv")
        {
            result = getMainCastleLevel();
        }
        else if (type == "killEnemy")
        {
            result = ad.killEnemy;
        }
        else if (type == "passLv")
        {
            // GetMaxPassLevel depends on the current game type, so "passLv" progress reads the
            // record for whichever mode is active.
            result = GetMaxPassLevel();
        }
        else if (type == "killBoss")
        {
            result = ad.killBoss;
        }
        else if (type == "forgeEquip")
        {
            result = ad.forgeEquip;
        }
        else if (type == "forgePotion")
        {
            result = ad.forgePotion;
        }
        else if (type == "usePotion")
        {
            result = ad.usePotion;
        }
        else if (type == "ownKnight")
        {
            result = ad.ownKnight;
        }
        else if (type == "ownKnightFightForce")
        {
            result = ad.ownKnightFightForce;
        }
        else if (type == "ownEquip")
        {
            result = ad.ownEquip;
        }
        else if (type == "finishTarget")
        {
            result = ad.finishTarget;
        }
        else if (type == "earnGold")
        {
            result = ad.earnGold;
        }
        else if (type == "earnGem")
        {
            result = ad.earnGem;
        }
        return result;
    }

    /// <summary>
    /// Raises the stored counter for a type by num, which defaults to 1. Names with no branch here,
    /// including "castleLv" and "passLv", are ignored because those values are derived rather than
    /// stored.
    /// </summary>
    public void addAchievementDataByType(string type, int num = 1)
    {
        GDEAchievementDataData ad = playerData.achievementDatas;
        if (type == "login")
        {
            ad.login += num;
        }
        else if (type == "killEnemy")
        {
            ad.killEnemy += num;
        }
        else if (type == "killBoss")
        {
            ad.killBoss += num;
        }
        else if (type == "forgeEquip")
        {
            ad.forgeEquip += num;
        }
        else if (type == "forgePotion")
        {
            ad.forgePotion += num;
        }
        else if (type == "usePotion")
        {
            ad.usePotion += num;
        }
        else if (type == "ownKnight")
        {
            ad.ownKnight += num;
        }
        else if (type == "ownKnightFightForce")
        {
            // Fight force keeps the highest value reported instead of a sum; for example, a stored
            // 500 becomes 800 on num 800 but stays 500 on num 300.
            if (num >= ad.ownKnightFightForce)
            {
                ad.ownKnightFightForce = num;
            }
        }
        else if (type == "ownEquip")
        {
            ad.ownEquip += num;
        }
        else if (type == "finishTarget")
        {
            ad.finishTarget += num;
        }
        else if (type == "earnGold")
        {
            // The new total is added only if it fits in an int; for example, with earnGold at
            // int.MaxValue - 10, a num of 20 is dropped entirely rather than clamped.
            if (num <= int.MaxValue - ad.earnGold)
            {
                ad.earnGold += num;
            }
        }
        else if (type == "earnGem")
        {
            ad.earnGem += num;
        }
    }


    /// <summary>
    /// Marks the first achievement with a matching id as claimed and persists the list. If no id
    /// matches, nothing changes and nothing is saved.
    /// </summary>
    public void setAchievementReceived(int id)
    {

        foreach (var item in playerData.achievements)
        {
            if (item.id == id)
            {
                item.isRewardReceived = true;

                playerData.Set_achievements();

                break;
            }
        }
    }
    #endregion

    #region npc



    /// <summary>
    /// Seeds SDConstants.npcsNum NPC records keyed "NPC1" onward, each with state 0 and target 0,
    /// when the saved list is shorter than that constant.
    /// </summary>
    public void setupNpcs()
    {
        if (playerData.npcs.Count < SDConstants.npcsNum)
        {
            for (int i = 0; i < SDConstants.npcsNum; i++)
            {
                GDENpcData npcTemp = new GDENpcData("NPC" + (i + 1));
                npcTemp.state = 0;
                npcTemp.targetId = 0;
                playerData.npcs.Add(npcTemp);
            }

            playerData.Set_npcs();
        }

        // A main target with id 0 or below counts as unset, so the replacement, which has id 0, is
        // rebuilt on every call until other code gives it a positive id.
        if (playerData.mainTarget == null || playerData.mainTarget.id <= 0)
        {
            playerData.mainTarget = new GDETargetData("mainTarget");
            playerData.mainTarget.id = 0;
        }
    }

    /// <summary>
    /// Decoration levels are only touched when the decoration record exists. WallLv at 0 or below
    /// marks a save whose buildings have not been set up.
    /// </summary>
    public void setupDecorations()
    {
        if (playerData.decorations != null)
        {
            // Zeroes every building level and the castle experience, so negative values left in an
            // unset record are cleared.
            if (playerData.decorations.WallLv <= 0)
            {
                playerData.decorations.WallLv = 0;
                playerData.decorations.GardenLv = 0;
                playerData.decorations.CongressHallLv = 0;
                playerData.decorations.KnightResidenceLv = 0;
                playerData.decorations.KnightRestaurantLv = 0;
                playerData.decorations.AltarLv = 0;
                playerData.decorations.StableLv = 0;
                playerData.decorations.UtilityRoomLv = 0;
                playerData.decorations.MageHallLv = 0;
                playerData.decorations.TheaterLv = 0;
                playerData.decorations.MainCastleExp = 0;
            }


            // When the dimension is above 0 and the game manager's DEBUG_KEEP_SIX_KNIGHT flag is
            // set, an unset save starts with nine buildings at level 1, a six-knight league and
            // castle experience 9. TheaterLv stays at 0.
            int id = GetDimension();
            if (id > 0 && PersistentSingleton<SDGameManager>.Instance.DEBUG_KEEP_SIX_KNIGHT == true)
            {
                if (playerData.decorations.WallLv <= 0)
                {
                    playerData.decorations.WallLv = 1;
                    playerData.decorations.GardenLv = 1;
                    playerData.decorations.CongressHallLv = 1;
                    playerData.decorations.KnightResidenceLv = 1;
                    playerData.decorations.KnightRestaurantLv = 1;
                    playerData.decorations.AltarLv = 1;
                    playerData.decorations.StableLv = 1;
                    playerData.decorations.UtilityRoomLv = 1;
                    playerData.decorations.MageHallLv = 1;

                    playerData.league.maxKnightNum = 6;


                    playerData.decorations.MainCastleExp = 9;
                }
            }
        }
    }
    #endregion

    #region relic

    /// <summary>
    /// Seeds SDConstants.elfStoreStoneNum relic records, all unowned, when the saved list is
    /// shorter than that constant. Nothing is seeded when the list itself is null.
    /// </summary>
    public void setupRelics()
    {
        if (playerData.relics != null)
        {
            if (playerData.relics.Count < SDConstants.elfStoreStoneNum)
            {
                for (int i = 0; i < SDConstants.elfStoreStoneNum; i++)
                {
                    GDERelicData relicTemp = new GDERelicData("Relic" + i);
                    // Keys start at "Relic0" while ids start at 10001, so the key suffix and id
                    // differ by 10001; for example, i = 2 gives key "Relic2" and id 10003.
                    relicTemp.id = 10001 + i;
                    relicTemp.isOwned = false;
                    playerData.relics.Add(relicTemp);
                }

                playerData.Set_relics();
            }
        }
    }

    #endregion

    #region jobs

    /// <summary>
    /// Creates six job slots, keyed "Jobs1" to "Jobs6", on a save that has none. Each slot starts
    /// locked at level 0 with no start time and a stored gold amount of "0".
    /// </summary>
    public void setupJobs()
    {
        if (playerData.jobs != null && playerData.jobs.Count == 0)
        {
            for (int i = 0; i < 6; i++)
            {
                GDEJobsData temp = new GDEJobsData("Jobs" + (i + 1));
                temp.jobUnlockLv = 0;
                temp.goldAddStartTime = string.Empty;
                temp.n_goldCurrNum = "0";
                playerData.jobs.Add(temp);
            }

            playerData.Set_jobs();
        }
    }

    /// <summary>
    /// Every job accessor below takes a zero-based index and looks up the slot with key "Jobs" +
    /// (index + 1); for example, index 0 finds "Jobs1". An index with no matching slot returns the
    /// default value or changes nothing.
    /// </summary>
    public int getJobsUnlockLv(int index)
    {
        int result = 0;
        foreach (GDEJobsData temp in playerData.jobs)
        {
            if (temp.Key == "Jobs" + (index + 1))
            {
                result = temp.jobUnlockLv;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Gold per job is stored as text and rebuilt into a Number on each read; a missing slot yields
    /// Number.Zero.
    /// </summary>
    public Number getJobsCurrGoldNum(int index)
    {
        Number result = Number.Zero;
        foreach (GDEJobsData temp in playerData.jobs)
        {
            if (temp.Key == "Jobs" + (index + 1))
            {
                result = new Number(temp.n_goldCurrNum);
                break;
            }
        }
        return result;
    }

    public string getJobsStartTime(int index)
    {
        string result = string.Empty;
        foreach (GDEJobsData temp in playerData.jobs)
        {
            if (temp.Key == "Jobs" + (index + 1))
            {
                result = temp.goldAddStartTime;
                break;
            }
        }
        return result;
    }

    public void addJobsUnlockLv(int index)
    {
        foreach (GDEJobsData temp in playerData.jobs)
        {
            if (temp.Key == "Jobs" + (index + 1))
            {
                temp.jobUnlockLv += 1;
                break;
            }
        }
    }

    /// <summary>
    /// Negative amounts are stored as "0", so a job's gold never drops below zero. The return value
    /// is 0 in every case.
    /// </summary>
    public int setJobsCurrGoldNum(int index, Number val)
    {
        int result = 0;
        foreach (GDEJobsData temp in playerData.jobs)
        {
            if (temp.Key == "Jobs" + (index + 1))
            {
                if (val < 0)
                {
                    temp.n_goldCurrNum = "0";
                }
                else
                {
                    temp.n_goldCurrNum = val.ConvertNumberToString(val);
                }
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// The time string is stored exactly as given, with no format check. The method returns an
    /// empty string whether or not a slot matched.
    /// </summary>
    public string setJobsStartTime(int index, string time)
    {
        string result = string.Empty;
        foreach (GDEJobsData temp in playerData.jobs)
        {
            if (temp.Key == "Jobs" + (index + 1))
            {
                temp.goldAddStartTime = time;
                break;
            }
        }
        return result;
    }


    #endregion

    #region material
    /// <summary>
    /// Only on an empty materials list, adds 1000 of each material id from 10001 to 10019; the
    /// loop's upper bound of 10020 is excluded.
    /// </summary>
    public void testMaterials()
    {
        if (playerData.materials != null)
        {
            if (playerData.materials.Count == 0)
            {
                for (int i = 10001; i < 10020; i++)
                {
                    addMaterial(i, 1000);
                }
            }
        }
    }
    #endregion

    #region potion
    /// <summary>
    /// Only on an empty potion list, adds 500 of each potion id. Ids 10071 to 10077 pass true as
    /// the second argument, and ids 10078 to 10092 pass false.
    /// </summary>
    public void testPotions()
    {
        if (playerData.potions != null)
        {
            if (playerData.potions.Count == 0)
            {
                for (int i = 10071; i < 10078; i++)
                {
                    addPotion(i, true, 500);
                }

                for (int i = 10078; i < 10093; i++)
                {
                    addPotion(i, false, 500);
                }
            }
        }
    }

    #endregion





    #region cvs


    /// <summary>
    /// Wipes every PlayerPrefs key and the GameDataEditor save data together, so both stores are
    /// reset in one call.
    /// </summary>
    public void ResetDatas()
    {
        PlayerPrefs.DeleteAll();
        GameDataEditor.GDEDataManager.ClearSaved();
    }

    // Reading from a CSV file... called more than once
    public List<Dictionary<string, string>> ReadFromCSV(string filename)
    {
        // Each known table name has its own cache field, which is filled on the first request and
        // returned on later ones, so every caller shares the same list instance. Callers that edit
        // the returned rows change them for everyone.
        if (filename == "achievement")
        {
            if (dataListResult1 == null)
            {
                dataListResult1 = ReadDataFromCSV("achievement");
            }
            return dataListResult1;
        }
        else if (filename == "armor")
        {
            if (dataListResult2 == null)
            {
                dataListResult2 = ReadDataFromCSV("armor");
            }
            return dataListResult2;
        }
        else if (filename == "decoration")
        {
            if (dataListResult3 == null)
            {
                dataListResult3 = ReadDataFromCSV("decoration");
            }
            return dataListResult3;
        }
        else if (filename == "enemy")
        {
            if (dataListResult4 == null)
            {
                dataListResult4 = ReadDataFromCSV("enemy");
            }
            return dataListResult4;
        }
        else if (filename == "femaleHeadOffset")
        {
            if (dataListResult5 == null)
            {
                dataListResult5 = ReadDataFromCSV("femaleHeadOffset");
            }
            return dataListResult5;
        }
        else if (filename == "femaleNames")
        {
            if (dataListResult6 == null)
            {
                dataListResult6 = ReadDataFromCSV("femaleNames");
            }
            return dataListResult6;
        }
        else if (filename == "forgeLvUp")
        {
            if (dataListResult7 == null)
            {
                dataListResult7 = ReadDataFromCSV("forgeLvUp");
            }
            return dataListResult7;
        }
        else if (filename == "forgeMaterial")
        {
            if (dataListResult8 == null)
            {
                dataListResult8 = ReadDataFromCSV("forgeMaterial");
            }
            return dataListResult8;
        }
        else if (filename == "handheld")
        {
            if (dataListResult9 == null)
            {
                dataListResult9 = ReadDataFromCSV("handheld");
            }
            return dataListResult9;
        }
        else if (filename == "maleHeadOffset")
        {
            if (dataListResult10 == null)
            {
                dataListResult10 = ReadDataFromCSV("maleHeadOffset");
            }
            return dataListResult10;
        }
        else if (filename == "maleNames")
        {
            if (dataListResult11 == null)
            {
                dataListResult11 = ReadDataFromCSV("maleNames");
            }
            return dataListResult11;
        }
        else if (filename == "material")
        {
            if (dataListResult12 == null)
            {
                dataListResult12 = ReadDataFromCSV("material");
            }
            return dataListResult12;
        }
        else if (filename == "knightLvUp")
        {
            if (dataListResult13 == null)
            {
                dataListResult13 = ReadDataFromCSV("knightLvUp");
            }
            return dataListResult13;
        }
        else if (filename == "potion")
        {
            if (dataListResult14 == null)
            {
                dataListResult14 = ReadDataFromCSV("potion");
            }
            return dataListResult14;
        }
        else if (filename == "relic")
        {
            if (dataListResult15 == null)
            {
                dataListResult15 = ReadDataFromCSV("relic");
            }
            return dataListResult15;
        }
        else if (filename == "stone")
        {
            if (dataListResult16 == null)
            {
                dataListResult16 = ReadDataFromCSV("stone");
            }
            return dataListResult16;
        }
        else if (filename == "target")
        {
            if (dataListResult17 == null)
            {
                dataListResult17 = ReadDataFromCSV("target");
            }
            return dataListResult17;
        }
        else if (filename == "mainTarget")
        {
            if (dataListResult29 == null)
            {
                dataListResult29 = ReadDataFromCSV("mainTarget");
            }
            return dataListResult29;
        }
        else
        {
            // Names with no cache field are read from disk on every call.
            return ReadDataFromCSV(filename);
        }
    }

    // 读取 CSV文件下保存的前据模版 一次性读取成功
    public List<Dictionary<string, string>> ReadDataFromCSV(string filename)
    {

        List<Dictionary<string, string>> result;

        // The asset must exist as a text asset under a Resources/Data folder; the path is built
        // from the name with no file extension.
        TextAsset csvFile = Resources.Load("Data/" + filename) as TextAsset;
        // Rows are split on commas by the localization plugin's CSV reader, and the helper then
        // turns them into one string dictionary per row.
        List<string[]> rowArray = LocalizationReader.ReadCSV(csvFile.text, ',');

        result = ROHelper.ConvertCsvListToDictWithAttributes(rowArray);


        return result;
    }

    /// <summary>
    /// A coroutine, run through StartCoroutine, that reads every cached table in turn and pauses
    /// SDConstants.READ_CSV_TIME seconds between reads, so loading is spread over several frames.
    /// </summary>
    public IEnumerator IELoadFileAsynchronously()
    {
        // Assignments here are unconditional, so a table that ReadFromCSV already loaded is read
        // again and its field replaced. Callers holding the earlier list keep the old instance.
        dataListResult1 = ReadDataFromCSV("achievement");


        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);

        dataListResult2 = ReadDataFromCSV("armor");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);

        dataListResult3 = ReadDataFromCSV("decoration");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult4 = ReadDataFromCSV("enemy");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult5 = ReadDataFromCSV("femaleHeadOffset");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult6 = ReadDataFromCSV("femaleNames");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult7 = ReadDataFromCSV("forgeLvUp");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult8 = ReadDataFromCSV("forgeMaterial");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult9 = ReadDataFromCSV("handheld");

        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult10 = ReadDataFromCSV("maleHeadOffset");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult11 = ReadDataFromCSV("maleNames");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult12 = ReadDataFromCSV("material");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult13 = ReadDataFromCSV("knightLvUp");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult14 = ReadDataFromCSV("potion");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult15 = ReadDataFromCSV("relic");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult16 = ReadDataFromCSV("stone");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult17 = ReadDataFromCSV("target");

        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        // Animation tables come from the Data/animation folder through ReadAnimDataFromCSV and go
        // into separate fields, numbered 18 and 20 through 28.
        dataListResult18 = ReadAnimDataFromCSV("enemyAnim");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult20 = ReadAnimDataFromCSV("knightAnim0");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult21 = ReadAnimDataFromCSV("knightAnim1");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult22 = ReadAnimDataFromCSV("knightAnim2");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult23 = ReadAnimDataFromCSV("knightAnim3");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult24 = ReadAnimDataFromCSV("knightAnim4");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult25 = ReadAnimDataFromCSV("knightAnim5");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult26 = ReadAnimDataFromCSV("knightAnim6");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult27 = ReadAnimDataFromCSV("knightAnim7");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        dataListResult28 = ReadAnimDataFromCSV("knightAnim8");

        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);
        // The mainTarget table is read last, so it is the last to become available from the cache.
        dataListResult29 = ReadDataFromCSV("mainTarget");
        yield return new WaitForSeconds(SDConstants.READ_CSV_TIME);

    }

    // Reading from a CSV file... called more than once
    public List<Dictionary<string, string>> ReadAnimFromCSV(string filename)
    {

        // Works like ReadFromCSV but for animation tables. The enemy table and the nine knight
        // tables (knightAnim0 to knightAnim8) are cached, and any other name is read fresh on each
        // call.
        if (filename == "enemyAnim")
        {
            if (dataListResult18 == null)
            {
                dataListResult18 = ReadAnimDataFromCSV("enemyAnim");
            }
            return dataListResult18;
        }

        else if (filename == "knightAnim0")
        {
            if (dataListResult20 == null)
            {
                dataListResult20 = ReadAnimDataFromCSV("knightAnim0");
            }
            return dataListResult20;
        }
        else if (filename == "knightAnim1")
        {
            if (dataListResult21 == null)
            {
                dataListResult21 = ReadAnimDataFromCSV("knightAnim1");
            }
            return dataListResult21;
        }
        else if (filename == "knightAnim2")
        {
            if (dataListResult22 == null)
            {
                dataListResult22 = ReadAnimDataFromCSV("knightAnim2");
            }
            return dataListResult22;
        }
        else if (filename == "knightAnim3")
        {
            if (dataListResult23 == null)
            {
                dataListResult23 = ReadAnimDataFromCSV("knightAnim3");
            }
            return dataListResult23;
        }
        else if (filename == "knightAnim4")
        {
            if (dataListResult24 == null)
            {
                dataListResult24 = ReadAnimDataFromCSV("knightAnim4");
            }
            return dataListResult24;
        }
        else if (filename == "knightAnim5")
        {
            if (dataListResult25 == null)
            {
                dataListResult25 = ReadAnimDataFromCSV("knightAnim5");
            }
            return dataListResult25;
        }
        else if (filename == "knightAnim6")
        {
            if (dataListResult26 == null)
            {
                dataListResult26 = ReadAnimDataFromCSV("knightAnim6");
            }
            return dataListResult26;
        }
        else if (filename == "knightAnim7")
        {
            if (dataListResult27 == null)
            {
                dataListResult27 = ReadAnimDataFromCSV("knightAnim7");
            }
            return dataListResult27;
        }
        else if (filename == "knightAnim8")
        {
            if (dataListResult28 == null)
            {
                dataListResult28 = ReadAnimDataFromCSV("knightAnim8");
            }
            return dataListResult28;
        }
        else
        {
            return ReadAnimDataFromCSV(filename);
        }
    }

    // 读取 CSV文件下保存的前据模版 一次性读取成功
    public List<Dictionary<string, string>> ReadAnimDataFromCSV(string filename)
    {

        List<Dictionary<string, string>> result;

        // Same parsing as ReadDataFromCSV, but assets are loaded from Resources/Data/animation.
        TextAsset csvFile = Resources.Load("Data/animation/" + filename) as TextAsset;
        List<string[]> rowArray = LocalizationReader.ReadCSV(csvFile.text, ',');

        result = ROHelper.ConvertCsvListToDictWithAttributes(rowArray);


        return result;
    }
    #endregion


    #region CurrVersionCode


    public string getCurrVersion()
    {
        return SDConstants.CURR_VERSION_CODE;

    }
    #endregion


    #region PlayerOnlineTime
    public int GetPlayerOnlineTime()
    {
        return playerData.onlineTime;
    }

    /// <summary>
    /// Adds val to the online time only if the sum cannot pass int.MaxValue; otherwise the change
    /// is skipped. A negative val is allowed, and the result is floored at 0; for example, 30 with
    /// val -50 gives -20, which becomes 0.
    /// </summary>
    public void ChangePlayerOnlineTime(int val)
    {
        if (val <= int.MaxValue - playerData.onlineTime)
        {
            playerData.onlineTime += val;
        }
        if (playerData.onlineTime < 0)
        {
            playerData.onlineTime = 0;
        }
    }

    public void resetPlayerOnlineTime()
    {
        playerData.onlineTime = 0;
    }
    #endregion


    #region coin methods

    /// <summary>
    /// Coins are stored as text in n_coin and converted to and from Number on each access, which
    /// allows amounts beyond the int range.
    /// </summary>
    public Number GetCoin()
    {
        return new Number(playerData.n_coin);
    }

    public void SetCoin(Number val)
    {
        playerData.n_coin = val.ConvertNumberToString(val);
    }

    /// <summary>
    /// Adds to the stored coin amount, records the gain toward the earnGold achievement, and posts
    /// "CoinsNumberChanged" so listeners can refresh.
    /// </summary>
    public void AddCoin(Number val)
    {
        Number planA = new Number(playerData.n_coin);
        playerData.n_coin = planA.ConvertNumberToString(planA + val);

        // Only amounts under 1,000,000,000 are counted toward earnGold, which keeps the value that
        // getInteger parses within the int range; larger gains still raise the coin total.
        if (val < new Number("1000000000"))
        {
            addAchievementDataByType("earnGold", getInteger(val.ConvertNumberToString(val)));
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "CoinsNumberChanged");

    }



    /// <summary>
    /// The int overloads build a Number from the decimal text of the value and forward to the
    /// Number versions.
    /// </summary>
    public void AddCoin(int val)
    {
        AddCoin(new Number("" + val));
    }

    /// <summary>
    /// Subtracts with no check against the current balance and records no achievement progress; it
    /// still posts "CoinsNumberChanged".
    /// </summary>
    public void SubCoin(Number val)
    {
        Number planA = new Number(playerData.n_coin);
        playerData.n_coin = planA.ConvertNumberToString(planA - val);
        NotificationCenter.DefaultCenter.PostNotification(this, "CoinsNumberChanged");

    }

    public void SubCoin(int val)
    {
        SubCoin(new Number("" + val));
    }
    #endregion


    #region gems methods

    public int GetGem()
    {
        return playerData.gem;
    }

    /// <summary>
    /// Applies a signed gem change and saves right away through GDEDataManager.Save. Gains count
    /// toward earnGem, and spending can count toward a consumption tally.
    /// </summary>
    public void ChangeGem(int val)
    {

        if (val > 0)
        {
            addAchievementDataByType("earnGem", val);
        }
        // Spending is added to playerConsumeGemNum only while the stored gemConsumEndTime, written
        // as yyyyMMddHHmmss, is still in the future. A val of -50 raises the tally by 50.
        if (val < 0)
        {
            string timeStr = playerData.gemConsumEndTime;
            DateTime time = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
            // If the text fails to parse, TryParseExact sets time to DateTime.MinValue, so the
            // time check below is false and spending is not tallied.
            DateTime.TryParseExact(timeStr, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out time);
            if (time > getMyCurrTime())
            {
                playerData.playerConsumeGemNum -= val;
            }
        }

        playerData.gem += val;
        GameDataEditor.GDEDataManager.Save();

        // The notification is posted only for a non-zero change, although the save above runs for
        // every call.
        if (val != 0)
        {
            Debug.Log("alex ChangeGem " + val);
            NotificationCenter.DefaultCenter.PostNotification(this, "GemsNumberChanged");
        }
    }
    #endregion


    #region gameplay methods


    public int GetDimension()
    {
        return playerData.dimension;
    }

    public void SetDimension(int val)
    {
        playerData.dimension = val;
    }


    /// <summary>
    /// Returns the max pass level for the active game type (Normal, Hut or Mountain). Any other
    /// type falls back to the Normal value.
    /// </summary>
    public int GetMaxPassLevel()
    {
        if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Normal)
        {
            return playerData.maxPassLevel;
        }
        else if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Hut)
        {
            return playerData.maxHutPassLevel;
        }
        else if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Mountain)
        {
            return playerData.maxMountainPassLv;
        }
        return playerData.maxPassLevel;
    }




    /// <summary>
    /// Records a new best level only in Normal mode and only when it is higher than the stored one,
    /// so the value never goes down.
    /// </summary>
    public void SetNewBestLevel(int val)
    {
        if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Normal)
        {
            if (val > playerData.newBestLevel)
            {
                playerData.newBestLevel = val;
            }
        }
    }

    public int GetNewBestLevel()
    {
        return playerData.newBestLevel;
    }



    /// <summary>
    /// Writes the max pass level for the active game type. Under any other game type the call
    /// stores nothing.
    /// </summary>
    public void SetMaxPassLevel(int val)
    {
        if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Normal)
        {
            playerData.maxPassLevel = val;
        }
        else if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Hut)
        {
            playerData.maxHutPassLevel = val;
        }

        else if (PersistentSingleton<SDGameManager>.Instance.gameType == SDConstants.GameType.Mountain)
        {
            playerData.maxMountainPassLv = val;
        }
    }

    public int GetLastPassLevel()
    {
        return playerData.lastPassLevel;
    }

    public void SetLastPassLevel(int val)
    {
        playerData.lastPassLevel = val;
    }




    /// <summary>
    /// Routes to the add method for the given equipment category, always with upgrade level 0.
    /// equipType is stored as the item's subtype, and an unrecognised category adds nothing.
    /// </summary>
    public void addEquip(SDConstants.EquipType type, int id, int lv, int equipType, int num = 1)
    {

        if (type == SDConstants.EquipType.Armor)
        {
            addArmor(id, lv, 0, equipType, num);
        }
        else if (type == SDConstants.EquipType.Handheld)
        {
            addHandheld(id, lv, 0, equipType, num);
        }
        else if (type == SDConstants.EquipType.Stone)
        {
            addStone(id, lv, 0, equipType, num);
        }
    }

    /// <summary>
    /// Adds num armor pieces, merging them into an existing stack when id, lv and upLv all match.
    /// The type argument is not part of the match, so a merged piece keeps the stack's stored
    /// armorType.
    /// </summary>
    public void addArmor(int id, int lv, int upLv, int type, int num = 1)
    {

        // ownEquip progress is counted before merging, so it rises by num whether the pieces join
        // a stack or create a new one.
        addAchievementDataByType("ownEquip", num);
        bool exited = false;
        if (playerData.armors.Count != 0)
        {
            foreach (GDEArmorData armor in playerData.armors)
            {
                if (armor.id == id && armor.lv == lv && armor.upLv == upLv)
                {
                    armor.num += num;
                    exited = true;
                    break;
                }
            }
        }

        // Only a new stack calls Set_armors. A merge changes num on the existing entry without
        // that call.
        if (exited == false)
        {
            // The new entry takes its key, "armor" plus index, and its stored index from
            // GetNewArmorIndex.
            int index = GetNewArmorIndex();
            GDEArmorData armorTempData = new GDEArmorData("armor" + index);
            armorTempData.id = id;
            armorTempData.lv = lv;
            armorTempData.num = num;
            armorTempData.upLv = upLv;
            armorTempData.index = index;
            armorTempData.armorType = type;
            playerData.armors.Add(armorTempData);
            playerData.Set_armors();
        }
    }

    /// <summary>
    /// Same merge-or-create logic as addArmor, applied to the handheld list with "handheld" keys.
    /// </summary>
    public void addHandheld(int id, int lv, int upLv, int type, int num = 1)
    {

        addAchievementDataByType("ownEquip", num);
        bool exited = false;
        if (playerData.handhelds.Count != 0)
        {
            foreach (GDEHandheldData handheld in playerData.handhelds)
            {
                if (handheld.id == id && handheld.lv == lv && handheld.upLv == upLv)
                {
                    handheld.num += num;
                    exited = true;
                    break;
                }
            }
        }

        if (exited == false)
        {
            int index = GetNewHandheldIndex();
            GDEHandheldData handheldTempData = new GDEHandheldData("handheld" + index);
            handheldTempData.id = id;
            handheldTempData.lv = lv;
            handheldTempData.num = num;
            handheldTempData.upLv = upLv;
            handheldTempData.handheldType = type;
            handheldTempData.index = index;
            playerData.handhelds.Add(handheldTempData);
            playerData.Set_handhelds();
        }
    }

    /// <summary>
    /// Same merge-or-create logic as addArmor, applied to the stone list with "stone" keys.
    /// </summary>
    public void addStone(int id, int lv, int upLv, int type, int num = 1)
    {

        addAchievementDataByType("ownEquip", num);
        bool exited = false;
        if (playerData.stones.Count != 0)
        {
            foreach (GDEStoneData stone in playerData.stones)
            {
                if (stone.id == id && stone.lv == lv && stone.upLv == upLv)
                {
                    stone.num += num;
                    exited = true;
                    break;
                }
            }
        }

        if (exited == false)
        {
            int index = GetNewStoneIndex();
            GDEStoneData stoneTempData = new GDEStoneData("stone" + index);
            stoneTempData.id = id;
            stoneTempData.lv = lv;
            stoneTempData.num = num;
            stoneTempData.upLv = upLv;
            stoneTempData.index = index;
            stoneTempData.stoneType = type;
            playerData.stones.Add(stoneTempData);
            playerData.Set_stones();
        }
    }


    /// <summary>
    /// Returns the effective level for an equipment category; any other category gives 0.
    /// </summary>
    public int getEquipLevelById(SDConstants.EquipType type, int equipId, int upLv)
    {

        int result = 0;
        if (type == SDConstants.EquipType.Armor)
        {
            result = getArmorLevelById(equipId, upLv);
        }
        else if (type == SDConstants.EquipType.Stone)
        {
            result = getStoneLevelById(equipId, upLv);
        }
        else if (type == SDConstants.EquipType.Handheld)
        {
            result = getHandheldLevelById(equipId, upLv);
        }
        return result;
    }

    /// <summary>
    /// Scans the cached armor table for the row whose id matches and returns that row's level plus
    /// upLv. For example, level 5 with upLv 2 gives 7, and an id with no row gives upLv alone.
    /// </summary>
    public int getArmorLevelById(int equipId, int upLv)
    {
        int result = 0;

        List<Dictionary<string, string>> equipmentDataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("armor");

        for (int i = 0; i < equipmentDataList.Count; i++)
        {
            Dictionary<string, string> equipmentDataTemp = equipmentDataList[i];
            int indexKey = getInteger(equipmentDataTemp["id"]);
            if (indexKey == equipId)
            {
                result = getInteger(equipmentDataTemp["level"]);
                break;
            }
        }
        return result + upLv;
    }

    public int getStoneLevelById(int equipId, int upLv)
    {
        int result = 0;

        List<Dictionary<string, string>> equipmentDataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("stone");

        for (int i = 0; i < equipmentDataList.Count; i++)
        {
            Dictionary<string, string> equipmentDataTemp = equipmentDataList[i];
            int indexKey = getInteger(equipmentDataTemp["id"]);
            if (indexKey == equipId)
            {
                result = getInteger(equipmentDataTemp["level"]);
                break;
            }
        }
        return result + upLv;
    }

    public int getHandheldLevelById(int equipId, int upLv)
    {
        int result = 0;

        List<Dictionary<string, string>> equipmentDataList = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("handheld");

        for (int i = 0; i < equipmentDataList.Count; i++)
        {
            Dictionary<string, string> equipmentDataTemp = equipmentDataList[i];
            int indexKey = getInteger(equipmentDataTemp["id"]);
            if (indexKey == equipId)
            {
                result = getInteger(equipmentDataTemp["level"]);
                break;
            }
        }
        return result + upLv;
    }


    /// <summary>
    /// Counts spare armor as the size of the owned stack minus one for each hero wearing a piece
    /// with the same id and upgrade level. For example, a stack of 3 with two heroes wearing it
    /// gives 1.
    /// </summary>
    public int getUnequipedArmorNumById(int equipId, int upLv)
    {
        int result = 0;


        foreach (GDEArmorData armor in playerData.armors)
        {

            // Only the first stack matching id and upLv is read, and its lv is not compared.
            if (armor.id == equipId && armor.upLv == upLv)
            {
                result = armor.num;
                break;
            }
        }

        // Only the armor slot is checked, because each hero wears one armor piece.
        foreach (GDEHeroData hero in playerData.heroesOwned)
        {
            if (hero.equipedArmor != null)
            {
                if (hero.equipedArmor.equipId == equipId && hero.equipedArmor.equipUpLv == upLv)
                {
                    result -= 1;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Like the armor count, but both hand slots are checked, so one hero holding the item in both
    /// hands subtracts 2.
    /// </summary>
    public int getUnequipedHandheldNumById(int equipId, int upLv)
    {
        int result = 0;


        foreach (GDEHandheldData handheld in playerData.handhelds)
        {

            if (handheld.id == equipId && handheld.upLv == upLv)
            {
                result = handheld.num;
                break;
            }
        }


        foreach (GDEHeroData hero in playerData.heroesOwned)
        {
            if (hero.equipedMasterHand != null)
            {
                if (hero.equipedMasterHand.equipId == equipId && hero.equipedMasterHand.equipUpLv == upLv)
                {
                    result -= 1;
                }
            }
        }

        foreach (GDEHeroData hero in playerData.heroesOwned)
        {
            if (hero.equipedSlaveHand != null)
            {
                if (hero.equipedSlaveHand.equipId == equipId && hero.equipedSlaveHand.equipUpLv == upLv)
                {
                    result -= 1;
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Like the armor count, but both stone slots are checked for each hero, so a stack of 4 with
    /// one hero holding it in both slots gives 2.
    /// </summary>
    public int getUnequipedStoneNumById(int equipId, int upLv)
    {
        int result = 0;



        foreach (GDEStoneData stone in playerData.stones)
        {

            if (stone.id == equipId && stone.upLv == upLv)
            {
                result = stone.num;
                break;
            }
        }

        foreach (GDEHeroData hero in playerData.heroesOwned)
        {
            if (hero.equipedStone1 != null)
            {
                if (hero.equipedStone1.equipId == equipId && hero.equipedStone1.equipUpLv == upLv)
                {
                    result -= 1;
                }
            }
        }

        foreach (GDEHeroData hero in playerData.heroesOwned)
        {
            if (hero.equipedStone2 != null)
            {
                if (hero.equipedStone2.equipId == equipId && hero.equipedStone2.equipUpLv == upLv)
                {
                    result -= 1;
                }
            }
        }
        return result;
    }
    #endregion


}
