/// <summary>
/// Singleton with one flag for whether the tutorial is on, true by default.
/// </summary>
public class TutorialController : DLSingleton<TutorialController>
{
    public bool IsTutorialEnabled = true;
}
