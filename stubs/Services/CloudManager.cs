// Stand-in for the cloud save service. It keeps the save's bytes in a file under persistentDataPath and reads them
// back, then finishes the cloud window as WorldMapMgr's cloud dialog expects: on the next frame, as a real service
// answers after WorldMapMgr.CloudSave has shown its "saving"/"loading" state.
using System.Collections;
using System.IO;
using UnityEngine;

public class CloudManager
{
    public static CloudManager Instance = new CloudManager();

    static string CloudFile
    {
        get { return Application.persistentDataPath + "/cloud.dat"; }
    }

    public void SaveGameData()
    {
        File.WriteAllBytes(CloudFile, GameMgr.instance.GameDataToByteArray(RobotMgr.instance.gameData));
        Finish(LanguageCtrl.instance.cdSaveCompletMess);
    }

    public void LoadData()
    {
        if (!File.Exists(CloudFile))
        {
            Finish(LanguageCtrl.instance.noData);
            return;
        }
        RobotMgr.instance.gameData = GameMgr.instance.ByteArrayToGameData(File.ReadAllBytes(CloudFile));
        GameMgr.instance.Save();
        UIDataMgr.instance.UpdateCoinDisplay();
        Finish(LanguageCtrl.instance.cdLoadCompletMess);
    }

    static void Finish(string message)
    {
        WorldMapMgr worldMap = Object.FindObjectOfType<WorldMapMgr>();
        worldMap.StartCoroutine(FinishLater(worldMap, message));
    }

    static IEnumerator FinishLater(WorldMapMgr worldMap, string message)
    {
        yield return null;
        worldMap.massageText.text = message;
        worldMap.loadingImg.SetActive(false);
        worldMap.btnGoglBack.SetActive(true);
    }
}
