// Stand-in for the game engine (UnityEngine.EventSystems): the base of the UI components; written for this project's callers.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}
