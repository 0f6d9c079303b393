/*
 * Saves and restores GameManager state through PlayerPrefs under short keys, tagged with a
 * "PrefsVersion" entry. Save always writes format 2. Load reads the version and dispatches to
 * LoadV1 or LoadV2, returning false when the version is missing or unknown. Both loaders share
 * LoadPlayerPrefs, LoadResults and LoadButtonPrefs. Format 2 also stores the country code and a
 * SHA-1 checksum over the all-time best and the daily results string, and LoadV2 wipes the scores
 * when that checksum does not match.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SaveLoad : MonoBehaviour
{
    private static string hashSource;

    public static void Save()
    {
        SaveV2();
    }

    /// <summary>
    /// Returns true after a version 1 load, or after a version 2 load whose checksum matches.
    /// Returns false for an unknown or absent version and for a failed checksum.
    /// </summary>
    public static bool Load()
    {
        hashSource = string.Empty;
        string prefsVersion = PreviewLabs.PlayerPrefs.GetString("PrefsVersion", string.Empty);
        if (prefsVersion.CompareTo("1") == 0)
        {
            return LoadV1();
        }
        if (prefsVersion.CompareTo("2") == 0)
        {
            return LoadV2();
        }
        return false;
    }

    private static void SaveV2()
    {
        // The version tag is written before the data so that Load picks LoadV2 for this save.
        PreviewLabs.PlayerPrefs.SetString("PrefsVersion", "2");
        SetPrefsV2();
        PreviewLabs.PlayerPrefs.Save();
    }

    private static void SetPrefsV2()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        PreviewLabs.PlayerPrefs.SetInt("AR", gm.askRating ? 1 : 0);
        PreviewLabs.PlayerPrefs.SetInt("GSC", gm.gameStartCount);
        PreviewLabs.PlayerPrefs.SetString("GV", gm.GetVersion());
        PreviewLabs.PlayerPrefs.SetString("PID", gm.PlayerId);
        PreviewLabs.PlayerPrefs.SetString("PNAME", gm.PlayerName);
        // Deleting the key when there is no code lets LoadV2 read an empty string and leave the
        // GameManager's country code untouched.
        if (gm.PlayerCountryCode != null)
        {
            PreviewLabs.PlayerPrefs.SetString("PCC", gm.PlayerCountryCode);
        }
        else
        {
            PreviewLabs.PlayerPrefs.DeleteKey("PCC");
        }
        PreviewLabs.PlayerPrefs.SetFloat("ATBEST", gm.AlltimeBestResult);

        // Results of the last seven days as "date:result" pairs
        string results = string.Empty;
        // Walks back from today over seven calendar days, so results older than six days are not
        // saved. For example, results for today and two days ago give
        // "today:12.5,twodaysago:11.8", newest first.
        DateTime day = DateTime.Now;
        for (int i = 0; i < 7; i++)
        {
            string dayKey = gm.FormatAsDate(day);
            if (gm.superSkillResults.ContainsKey(dayKey))
            {
                if (!string.IsNullOrEmpty(results))
                {
                    results += ",";
                }
                // Invariant culture keeps the decimal point a '.', so a ',' decimal separator can
                // never split an entry when LoadResults splits on ','.
                results += dayKey + ":" + gm.superSkillResults[dayKey].ToString(CultureInfo.InvariantCulture);
            }
            day = day.AddDays(-1);
        }
        PreviewLabs.PlayerPrefs.SetString("ST", results);

        PreviewLabs.PlayerPrefs.SetFloat("TB.x", gm.throwButtonPos.x);
        PreviewLabs.PlayerPrefs.SetFloat("TB.y", gm.throwButtonPos.y);
        PreviewLabs.PlayerPrefs.SetFloat("LB.x", gm.leftStepButtonPos.x);
        PreviewLabs.PlayerPrefs.SetFloat("LB.y", gm.leftStepButtonPos.y);
        PreviewLabs.PlayerPrefs.SetFloat("RB.x", gm.rightStepButtonPos.x);
        PreviewLabs.PlayerPrefs.SetFloat("RB.y", gm.rightStepButtonPos.y);
        PreviewLabs.PlayerPrefs.SetFloat("BS", gm.buttonScale);

        // The checksum covers exactly the string written to "ST", so LoadV2 can recompute it from
        // the stored value.
        PreviewLabs.PlayerPrefs.SetString("CS", Checksum(gm, results));
    }

    /// <summary>
    /// Format 1 has no country code and no checksum, so this loader always returns true.
    /// </summary>
    private static bool LoadV1()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        LoadPlayerPrefs(gm);
        LoadResults(gm, PreviewLabs.PlayerPrefs.GetString("ST", string.Empty), "LoadV1");
        LoadButtonPrefs(gm);
        return true;
    }

    private static bool LoadV2()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        LoadPlayerPrefs(gm);

        string countryCode = PreviewLabs.PlayerPrefs.GetString("PCC", string.Empty);
        if (!string.IsNullOrEmpty(countryCode))
        {
            gm.SetLoadedPlayerCountryCode(countryCode);
        }

        string results = PreviewLabs.PlayerPrefs.GetString("ST", string.Empty);
        LoadResults(gm, results, "LoadV2");
        LoadButtonPrefs(gm);

        string savedChecksum = PreviewLabs.PlayerPrefs.GetString("CS");
        // The checksum is recomputed from the all-time best that LoadPlayerPrefs has just loaded
        // and from the raw results string. On a mismatch all score data is cleared, while the
        // settings stay loaded.
        if (Checksum(gm, results) != savedChecksum)
        {
            Debug.LogError("SaveLoad::LoadV2 - wrong checksum in saved game, resetting scores");
            gm.AlltimeBestResult = 0;
            gm.superSkillResults.Clear();
            gm.todaysBestResult = 0;
            return false;
        }
        return true;
    }

    private static void LoadPlayerPrefs(GameManager gm)
    {
        gm.askRating = PreviewLabs.PlayerPrefs.GetInt("AR", 1) == 1;
        // The stored start count is incremented on every load, so it counts game starts rather
        // than saves.
        gm.gameStartCount = PreviewLabs.PlayerPrefs.GetInt("GSC", 0) + 1;
        // "Me" is the default identity when no ID is stored. SettingsWindowController hides its
        // logout button when the ID is "Me".
        gm.PlayerId = PreviewLabs.PlayerPrefs.GetString("PID", "Me");
        gm.PlayerName = PreviewLabs.PlayerPrefs.GetString("PNAME", "Me");
        gm.AlltimeBestResult = PreviewLabs.PlayerPrefs.GetFloat("ATBEST", 0);
    }

    private static void LoadResults(GameManager gm, string results, string caller)
    {
        if (string.IsNullOrEmpty(results))
        {
            return;
        }

        foreach (string entry in results.Split(','))
        {
            // An entry with no colon, or with more than one, gives a part count other than 2 and
            // is skipped. Unparsable floats are also skipped, so the remaining entries still load.
            string[] parts = entry.Split(':');
            if (parts.Length != 2)
            {
                Debug.LogError("SaveLoad:" + caller + " - could not parse entry '" + entry + "', didn't get 2 values");
                continue;
            }

            string date = parts[0];
            string value = parts[1];
            float result = 0;
            if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                Debug.LogError("SaveLoad::" + caller + " - could not parse float from " + value);
                continue;
            }

            gm.superSkillResults[date] = result;
            // Only an entry dated today fills todaysBestResult and todayString. Older entries only
            // fill superSkillResults.
            if (date == gm.FormatAsDate(DateTime.Now))
            {
                gm.todaysBestResult = result;
                gm.todayString = date;
            }
        }
    }

    private static void LoadButtonPrefs(GameManager gm)
    {
        // The presence of "TB.x" is taken to mean that all six position keys exist. Without it,
        // the GameManager keeps its current button positions.
        if (PreviewLabs.PlayerPrefs.HasKey("TB.x"))
        {
            gm.throwButtonPos.x = PreviewLabs.PlayerPrefs.GetFloat("TB.x", 0);
            gm.throwButtonPos.y = PreviewLabs.PlayerPrefs.GetFloat("TB.y", 0);
            gm.leftStepButtonPos.x = PreviewLabs.PlayerPrefs.GetFloat("LB.x", 0);
            gm.leftStepButtonPos.y = PreviewLabs.PlayerPrefs.GetFloat("LB.y", 0);
            gm.rightStepButtonPos.x = PreviewLabs.PlayerPrefs.GetFloat("RB.x", 0);
            gm.rightStepButtonPos.y = PreviewLabs.PlayerPrefs.GetFloat("RB.y", 0);
        }
        if (PreviewLabs.PlayerPrefs.HasKey("BS"))
        {
            gm.buttonScale = PreviewLabs.PlayerPrefs.GetFloat("BS", 1);
        }
    }

    private static string Checksum(GameManager gm, string results)
    {
        // Only the integer part of the all-time best goes into the hashed text. For example, 12.7
        // contributes "12", so 12.7 and 12.2 give the same checksum for the same results string.
        return sha1("CHECKSUM_SALT_PREFIX" + (int)gm.AlltimeBestResult + "CHECKSUM_SALT_SUFFIX" + results);
    }

    public static string sha1(string source)
    {
        // Under ASCIIEncoding, characters outside ASCII become '?' before hashing.
        ASCIIEncoding encoding = new ASCIIEncoding();
        SHA1 hasher = new SHA1CryptoServiceProvider();
        byte[] hash = hasher.ComputeHash(encoding.GetBytes(source));
        hasher.Dispose();

        StringBuilder builder = new StringBuilder();
        foreach (byte b in hash)
        {
            // Each byte is written as two lowercase hex digits, so the SHA-1 result is always 40
            // characters long.
            builder.AppendFormat("{0:x2}", b);
        }
        return builder.ToString();
    }

    public static bool IsSaveInProgress()
    {
        // Both of these members only forward to the PlayerPrefs implementation.
        return PreviewLabs.PlayerPrefs.IsSaveInProgress();
    }

    public static void WaitForSaveToFinish()
    {
        PreviewLabs.PlayerPrefs.WaitForSaveToFinish();
    }
}
