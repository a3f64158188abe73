using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SaveAndSettingsTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public SaveAndSettingsTests() => Application.persistentDataPath = _folder;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void FirstReadWritesAFreshSaveAndALaterLoadReadsBackWhatWasSaved()
    {
        SaveSystem saveSystem = ScriptableObject.CreateInstance<SaveSystem>();
        SaveGameData data = saveSystem.CurrentData;
        Assert.True(File.Exists(Path.Combine(_folder, "Saves", "save.sav")));
        Assert.Equal(1, data.DayNumber);

        data.DayNumber = 2;
        data.GetCollectableData(DreamArea.Library).Collect(DayType.Yellow);
        saveSystem.SaveGame();
        SaveGameData loaded = ScriptableObject.CreateInstance<SaveSystem>().CurrentData;

        Assert.Equal(2, loaded.DayNumber);
        Assert.Equal(Enum.GetValues<DreamArea>(), loaded.CollectablesCollected.Keys.Order());
        Assert.True(loaded.GetCollectableData(DreamArea.Library).IsCollected(DayType.Yellow));
        Assert.False(loaded.GetCollectableData(DreamArea.Garden).IsCollected(DayType.Yellow));
    }

    [Fact]
    public void DayTypeCyclesWithTheDayAndTheGameIsFinishedOnlyWithEveryColourInEveryArea()
    {
        SaveGameData data = new SaveGameData();
        Assert.Equal(new[] {DayType.Red, DayType.Yellow, DayType.Blue, DayType.Red},
            new[] {1, 2, 3, 4}.Select(day => new SaveGameData {DayNumber = day}.GetDayType()));

        foreach (DreamDiaryCollectableData area in data.CollectablesCollected.Values)
            Enum.GetValues<DayType>().ToList().ForEach(area.Collect);
        Assert.True(data.HasFinishedGame());
        data.GetCollectableData(DreamArea.Station).RedCollected = false;
        Assert.False(data.HasFinishedGame());
    }

    [Fact]
    public void CollectablesAreKeptPerDayTypeAndAnUnknownOneWarnsAndCountsAsNotCollected()
    {
        DreamDiaryCollectableData data = new DreamDiaryCollectableData();
        data.Collect(DayType.Blue);
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        data.Collect((DayType) 7);
        bool unknownCollected = data.IsCollected((DayType) 7);
        Console.SetOut(console);

        Assert.Equal((true, false, false), (data.IsCollected(DayType.Blue), data.IsCollected(DayType.Red), unknownCollected));
        Assert.Equal(2, log.ToString().Split("Warning: Unrecognized DayType 7").Length - 1);
        Assert.Equal("R:False, B:True, Y:False, V:False", data.ToString());
    }

    [Fact]
    public void SettingsStartFromTheSystemAndAreWrittenAndReadUnderTheirKeys()
    {
        GameSettings settings = new GameSettings();
        Assert.Equal((2, 3, true, 100f, 5f),
            (settings.ResolutionIndex, settings.QualityIndex, settings.Fullscreen, settings.Volume, settings.Sensitivity));
        JObject json = JObject.Parse(JsonConvert.SerializeObject(settings));
        Assert.Equal(new[] {"Resolution", "Quality", "Fullscreen", "Volume", "Sensitivity"}, json.Properties().Select(p => p.Name));

        json["Volume"] = 40;
        json["Resolution"] = 1;
        GameSettings read = JsonConvert.DeserializeObject<GameSettings>(json.ToString());
        Assert.Equal((1, 40f), (read.ResolutionIndex, read.Volume));
    }

    [Fact]
    public void IndicesWrapAtBothEndsAndEveryAssignmentRaisesTheEvent()
    {
        GameSettings settings = new GameSettings();
        int changes = 0;
        settings.OnSettingsChanged += () => changes++;

        settings.ResolutionIndex = -1;
        Assert.Equal(Screen.resolutions.Length - 1, settings.ResolutionIndex);
        settings.ResolutionIndex = Screen.resolutions.Length;
        Assert.Equal(0, settings.ResolutionIndex);
        settings.QualityIndex = -1;
        Assert.Equal(QualitySettings.names.Length - 1, settings.QualityIndex);
        settings.QualityIndex = QualitySettings.names.Length;
        Assert.Equal(0, settings.QualityIndex);
        (settings.Fullscreen, settings.Volume) = (false, 100);
        Assert.Equal(6, changes);
    }
}
