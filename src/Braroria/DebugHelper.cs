/*
 * Creates text labels from a prefab as children of this object and keeps each label's position in
 * a parallel list. A later call whose position truncates to the same integers only replaces that
 * label's text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Braroria {
    public class DebugHelper : MonoBehaviour {
        public static DebugHelper Instance;
        List<Text> labels = new List<Text>();
        List<Index> positions = new List<Index>();
        public GameObject debugTextPrefab;

        void Start() 
        {
            Instance = this;
        }

        public void PlaceText(Vector3 position, string text) 
        {
            for (int i = 0; i < positions.Count; i++) 
            {
                // The int casts truncate toward zero, so 0.9 and -0.9 both match a stored 0.
                if ((int)position.x == positions[i].X && (int)position.y == positions[i].Y && (int)position.z == positions[i].Z) 
                {
                    labels[i].text = text;
                    return;
                }
            }

            GameObject tempText = Instantiate<GameObject>(debugTextPrefab);
            tempText.transform.SetParent(transform);
            tempText.transform.localScale = debugTextPrefab.transform.localScale;
            labels.Add(tempText.GetComponent<Text>());
            labels[labels.Count - 1].text = text;
            labels[labels.Count - 1].transform.localPosition = position;
            positions.Add(new Index(position));
        }
    }
}
