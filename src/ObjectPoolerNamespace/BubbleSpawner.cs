/*
 * Keeps spawning pooled objects of the configured tag at random points around this object, first
 * 0.5 s after Start and then every 0.3 to 0.5 s.
 */
using UnityEngine;

namespace ObjectPoolerNamespace
{
    public class BubbleSpawner : MonoBehaviour
    {
        [HeaderAttribute("Max distance from center a bouble can be instantiated")]
        [SerializeField]
        float _radium;
        [SerializeField]
        Vector2 invokeTiming=new Vector2(0.5F,1F);
        [HeaderAttribute("Bouble types: RedBouble, GreenBouble")]
        [SerializeField]
        string _boubleType;

        private ObjectPoolerTool _objectPooler;

        void Start()
        {
            _objectPooler = ObjectPoolerTool.Instance;
            // The first spawn runs 0.5 s later, after the pooler's Start has built its tag
            // dictionary.
            Invoke("CallObjectSpawner", 0.5f);
        }

        private void CallObjectSpawner()
        {
            // This local shadows the invokeTiming field; the delay comes from this fixed 0.3–0.5
            // range.
            float invokeTiming = Random.Range(0.3f, 0.5f);
            _objectPooler.SpownFromPool(_boubleType, GetRandomInstantiatePosition(), Quaternion.identity);
            Invoke("CallObjectSpawner",invokeTiming);
        }

        private Vector3 GetRandomInstantiatePosition()
        {
            Vector3 centerPosition=this.transform.position;
            // Each axis is drawn independently within ±_radium, so the points fill a square rather
            // than a circle, and z is 0.
            return new Vector3(Random.Range(centerPosition.x-_radium,centerPosition.x+_radium),
                                Random.Range(centerPosition.y - _radium, centerPosition.y + _radium));
        }
    }
}
