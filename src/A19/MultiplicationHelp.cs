/*
 * Shows or hides a multiplication hint panel with three labels, N, P and M, whose texts callers
 * set through the matching properties.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace A19
{
    public class MultiplicationHelp : MonoBehaviour
    {
        [SerializeField]
        private GameObject _helpObject;
        
        [SerializeField]
        private TextMeshProUGUI _n;

        [SerializeField]
        private TextMeshProUGUI _m;

        [SerializeField]
        private TextMeshProUGUI _p;

        public string N
        {
            get => _n.text;
            set => _n.text = value;
        }
        public string P 
        {
            get => _p.text;
            set => _p.text = value;
        }
        public string M
        {
            get => _m.text;
            set => _m.text = value;
        }


        public void ShowHelp()
        {
            _helpObject.SetActive(true);

            // Random.Range with int bounds excludes 2, so this is a 50/50 pick: N is always shown
            // together with either P or M, never all three.
            if (Random.Range(0, 2) == 0)
            {
                _n.gameObject.SetActive(true);
                _p.gameObject.SetActive(true);
                _m.gameObject.SetActive(false);
            }
            else
            {
                _n.gameObject.SetActive(true);
                _p.gameObject.SetActive(false);
                _m.gameObject.SetActive(true);
            }
        }
        
        public void HideHelp()
        {
            _helpObject.SetActive(false);
        }
    }
}
