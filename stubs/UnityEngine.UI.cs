// Stand-in for the engine's UI widgets (UnityEngine.UI): only the state that the scripts read and write.
namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
	}

	public class Toggle : MonoBehaviour {
		public bool isOn;
	}

	public class Slider : MonoBehaviour {
		public float value;
	}

	public class Button : MonoBehaviour {
		public bool interactable = true;
	}
}
