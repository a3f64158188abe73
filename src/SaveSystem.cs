/*
 * Holds the game's progress and keeps it in a single protobuf file under the persistent data path.
 * SaveGameData stores the day number and one collectable record for each DreamArea. SaveSystem
 * loads that data lazily the first time CurrentData is read. When no file exists yet, it creates
 * fresh data and writes it to disk straight away. Later SaveGame calls serialize the cached
 * instance back to the same path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using Torii.Serialization;
using Torii.Util;
using UnityEngine;

/// <summary>
/// SkipConstructor makes protobuf-net build the object without running the constructor, so a loaded
/// save keeps its stored values instead of the defaults.
/// </summary>
[ProtoContract(SkipConstructor = true)]
public class SaveGameData
{
    [ProtoMember(1)] public int DayNumber;

    [ProtoMember(2)]
    public readonly Dictionary<DreamArea, DreamDiaryCollectableData> CollectablesCollected;

    public SaveGameData()
    {
        DayNumber = 1;
        CollectablesCollected = initialiseCollectablesData();
    }

    public DayType GetDayType()
    {
        // The day type cycles every three days: day 1 gives 1, day 2 gives 2 and day 3 gives 0,
        // each cast to DayType.
        return (DayType) (DayNumber % 3);
    }

    public DreamDiaryCollectableData GetCollectableData(DreamArea area)
    {
        return CollectablesCollected[area];
    }

    public bool HasFinishedGame()
    {
        // The game is finished when every area has all three colours collected; Visited is
        // ignored. An empty dictionary counts as finished because 0 >= 0.
        return CollectablesCollected.Values.Count(data => data.BlueCollected
                                                          && data.RedCollected && data.YellowCollected)
               >= CollectablesCollected.Count;
    }

    protected Dictionary<DreamArea, DreamDiaryCollectableData> initialiseCollectablesData()
    {
        // Inside the constructor the field is still null, so a full dictionary is built with one
        // empty record for each DreamArea value.
        if (CollectablesCollected != null) return CollectablesCollected;

        var result = new Dictionary<DreamArea, DreamDiaryCollectableData>();
        foreach (var area in Enum.GetValues(typeof(DreamArea)).Cast<DreamArea>())
            result[area] = new DreamDiaryCollectableData();

        return result;
    }
}

[CreateAssetMenu(menuName = "System/Save")]
public class SaveSystem : ScriptableObject
{
    public string SavePath => Application.persistentDataPath + "/Saves";

    public SaveGameData CurrentData
    {
        get
        {
            // The first read triggers LoadGame, which either reads the file or creates and saves
            // new data, so callers never see null.
            if (_currentData == null)
            {
                LoadGame();
            }

            return _currentData;
        }
        private set { _currentData = value; }
    }

    public void OnEnable()
    {
        // This keeps the asset, and with it the cached save data, from being released when unused
        // assets are unloaded.
        hideFlags = HideFlags.DontUnloadUnusedAsset;
    }

    public void SaveGame()
    {
        ensureSavePath();
        string saveFilePath = getSaveFilePath();
        Debug.Log("Saving game to " + saveFilePath);
        // Reading CurrentData here loads the save first if nothing is cached. On a fresh install
        // that load already writes the file, and then this line writes it a second time.
        _serializer.Serialize(CurrentData, saveFilePath);
    }

    public void LoadGame()
    {
        if (!SaveFileExists())
        {
            // CurrentData is set before SaveGame is called, so SaveGame's read of CurrentData does
            // not start another load.
            CurrentData = new SaveGameData();
            Debug.Log("Creating new save data");
            SaveGame();
            return;
        }

        string saveFilePath = getSaveFilePath();
        CurrentData = _serializer.Deserialize<SaveGameData>(saveFilePath);
        Debug.Log("Loaded game from " + saveFilePath);
    }

    public bool SaveFileExists()
    {
        return File.Exists(getSaveFilePath());
    }

    private void ensureSavePath()
    {
        // CreateDirectory does nothing when the Saves folder already exists, so this is harmless
        // to repeat on every save.
        Directory.CreateDirectory(Path.GetDirectoryName(getSaveFilePath()));
    }

    private string getSaveFilePath()
    {
        return PathUtil.Combine(SavePath, "save.sav");
    }

    private SaveGameData _currentData;
    private readonly ToriiSerializer _serializer = new ToriiSerializer();
}
