/*
 * Drives the steps of the day-three closing cutscene through public methods. Each Show method
 * turns on one of three images and starts the matching cutscene track, 1, 2 or 3.
 * TriggerDayThreeEndChatNumber opens a day-three outro chat chosen by a number given as text.
 * EndDayThreeCutscene fades out, adds 25 money, and asks the turn helper to start the next day
 * once the interface change finishes.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Chat;

public class DayThreeEndController : MonoBehaviour
{
    public Image BabyImage;
    public Image BabyImageDeux;
    public Image BabyImageTrois;
    
    public void DayThreeEnd()
    {
       Debug.Log("Ending day three");
    }

    public void ShowBabyImage()
    {
        Debug.Log("Showing an image for babies");
        BabyImage.gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.TriggerDayThreeCutsceneTrack(1);
    }
    
    public void ShowAnotherBabyImage()
    {
        Debug.Log("Showing another image for babies");
        BabyImageDeux.gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.TriggerDayThreeCutsceneTrack(2);
    }

    public void ShowFinalBabyImageWithoutBabies()
    {
        Debug.Log("Showing another image, but this time not with babies");
        BabyImageTrois.gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.TriggerDayThreeCutsceneTrack(3);
    }
    
    /// <summary>
    /// The number arrives as a string. int.Parse throws FormatException on text that is not an
    /// integer.
    /// </summary>
    public void TriggerDayThreeEndChatNumber(string stringInt)
    {
        
        // Resources.Load returns null when nothing is at the path, and "as TextAsset" also gives
        // null for an asset of another type. In either case StartChat receives null.
        Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(GeneralChat.GetPath(GeneralChat.Category.Outro, 3, int.Parse(stringInt)) ) as TextAsset);
    }

    
    public void EndDayThreeCutscene()
    {
        Singleton<InterfaceManager>.Instance.LongFade.DoFade();
        // The money is added before the next day is queued, so it is already in UserInfo when the
        // next day starts.
        Singleton<GameManager>.Instance.UserInfo.Money += 25;
        Singleton<TurnHelper>.Instance.StartNextDayOnInterfaceChangeDidFinish();
    }
}
