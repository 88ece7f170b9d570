/// <summary>
/// Keeps the music and the last sound the game asked for; the game has no audio output here.
/// </summary>
public class AudioManager
{
    private static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AudioManager();
            }
            return _instance;
        }
    }

    public string CurrentBGM { get; private set; }

    public string LastSound { get; private set; }

    public void PlayBGM(string name)
    {
        CurrentBGM = name;
    }

    public void PlaySound(string name, bool loop)
    {
        LastSound = name;
    }

    public void PlaySound(string name)
    {
        LastSound = name;
    }

    public void StopSound(string name)
    {
    }

    public void DecreaseBGMVolume()
    {
    }

    public void IncreaseBGMVolume()
    {
    }

    public void StopAndPlaySound(string name)
    {
        LastSound = name;
    }
}
