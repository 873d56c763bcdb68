using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Stands in for a prefab button's inspector-wired onClick, which Unity carries over to each
    /// clone: the clone's Button calls these methods on its own object. The clone then takes its
    /// label as its name, so that `click LABEL` reaches it.
    /// </summary>
    public class PrefabButton : MonoBehaviour
    {
        public string[] Methods;

        void Awake()
        {
            foreach (string method in Methods) GetComponent<Button>().onClick.AddListener(() => gameObject.SendMessage(method));
        }

        void Start()
        {
            name = GetComponentInChildren<TextMeshProUGUI>().text;
        }
    }
}
