// Stand-in for FMOD Studio's Bank: a loaded sound bank. Nothing is played from it here.
namespace FMOD.Studio
{
    public class Bank
    {
    }
}
