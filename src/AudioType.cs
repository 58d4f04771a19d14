/// <summary>
/// Lists three audio categories: Music, Sound and UISound.
/// </summary>
public enum AudioType
{
    Music, Sound, UISound
}
