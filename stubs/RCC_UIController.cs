// Stand-in for the car-controller package's gas and brake input component: the game's scripts only
// switch it on and off, so it holds nothing more.
public class RCC_UIController : UnityEngine.MonoBehaviour { }
