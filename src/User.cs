/*
 * Keeps the local player's profile (nickname, avatar and flag indices, experience and sound
 * setting) in PlayerPrefs and announces every change. Awake loads all values, keeps the object
 * across scene loads and dispatches the User itself as a message. Each setter saves its value and
 * dispatches again so listeners can refresh.
 */
using System;
using System.Collections.Generic;
using MessageSystem;
using UnityEngine;
using UnityEngine.UI;

public class User : MonoBehaviour
{
    public static User Instance;

    public string Nickname;
    public string NicknameKey;
    public int AvatarIndex;
    public string AvatarKey = "User_Avatar_Idx";
    public int FlagIdx;
    public string FlagKey = "User_Flag_Idx";
    public int Exp;
    public string ExpKey = "User_Exp";
    public bool Sound = true;
    public string SoundKey = "User_Sound";
    public List<Sprite> AvatarOptions;
    public List<Sprite> FlagOptions;
    
    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        Nickname = PlayerPrefs.GetString(NicknameKey, "YOURNICKNAME");
        AvatarIndex = PlayerPrefs.GetInt(AvatarKey, 0);
        FlagIdx = PlayerPrefs.GetInt(FlagKey, 0);
        Exp = PlayerPrefs.GetInt(ExpKey, 0);
        // Sound is stored as 1 or 0 and defaults to on when nothing was saved.
        Sound = PlayerPrefs.GetInt(SoundKey, 1) > 0;

        MessageManager.Dispatch(this);
    }

    public void SetName(string name)
    {
        Nickname = name;
        PlayerPrefs.SetString(NicknameKey, name);
        MessageManager.Dispatch(this);
    }

    public Sprite Avatar()
    {
        return AvatarOptions[AvatarIndex];
    }
    /// <summary>
    /// Indices equal to or above the option count are ignored without saving or dispatching.
    /// </summary>
    public void SetAvatarIdx(int idx)
    {
        if (idx < AvatarOptions.Count)
        {
            AvatarIndex = idx;
            PlayerPrefs.SetInt(AvatarKey, idx);
            MessageManager.Dispatch(this);
        }
    }
    public Sprite Flag()
    {
        return FlagOptions[FlagIdx];
    }
    
    public void SetFlagIdx(int idx)
    {
        if (idx < FlagOptions.Count)
        {
            FlagIdx = idx;
            PlayerPrefs.SetInt(FlagKey, idx);
            MessageManager.Dispatch(this);
        }
    }

    /// <summary>
    /// Adds to the stored total, so two AddExp(50) calls on a fresh profile leave Exp at 100.
    /// </summary>
    public void AddExp(int amount)
    {
        Exp += amount;
        PlayerPrefs.SetInt(ExpKey, Exp);
        MessageManager.Dispatch(this);
    }
    
    public void SetSound(bool value)
    {
        Sound = value;
        PlayerPrefs.SetInt(SoundKey, value ? 1 : 0);
        MessageManager.Dispatch(this);
    }

    public void ToggleSound()
    {
        Sound = !Sound;
        PlayerPrefs.SetInt(SoundKey, Sound ? 1 : 0);
        MessageManager.Dispatch(this);
    }
}
