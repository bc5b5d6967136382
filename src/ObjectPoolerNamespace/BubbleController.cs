/*
 * Runs the life cycle of one pooled bubble. The pooler calls OnObjectSpawn, which picks a random
 * grow speed, a start scale and a larger end scale, and then starts GrowCoroutine. The coroutine
 * grows the bubble frame by frame, plays the explode phases one after another and finally
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectPoolerNamespace
{
    public class BubbleController : MonoBehaviour, IPooledObjectTool
    {
        [SerializeField, Header("Bubble visual phases iddle and explode")]
        GameObject[] _bubblePhasesAnim;
        [SerializeField, Header("Bubble start scale will be a value between x and y")]
        Vector2 _startScaleRndRange = new Vector2(0.1f, 0.5f);
        [SerializeField, Header("Bubble start scale will be multiplied by value between x and y")]
        Vector2 _scaleMultiplierRndRange = new Vector2(1.2f, 1.7f);
        [SerializeField, Header("Bubble grow speed between x and y")]
        Vector2 _growSpeedRndRange = new Vector2(0.2f, 0.7f);
        
        Vector3 _startScale, _endScale;
        float _fraction;
        float _speed;

        public void OnObjectSpawn()
        {
            _fraction = 0;
            // Phase 0 is the idle look, and the previous run ended with it hidden, so it is shown
            // again on every spawn.
            _bubblePhasesAnim[0].SetActive(true);

            _speed = Random.Range(_growSpeedRndRange.x, _growSpeedRndRange.y);

            float startScale = Random.Range(_startScaleRndRange.x, _startScaleRndRange.y);
            // The end scale is the start scale times a factor from the multiplier range: a start
            // of 0.3 with the range 1.2 to 1.7 gives an end between 0.36 and 0.51; z stays 0.
            float endScale = Random.Range(startScale * _scaleMultiplierRndRange.x, startScale * _scaleMultiplierRndRange.y);

            transform.localScale = _startScale = new Vector3(startScale, startScale, 0);
            _endScale = new Vector3(endScale, endScale, 0);

            StartCoroutine(GrowCoroutine());
        }

        IEnumerator GrowCoroutine()
        {
            // Each frame lerps from the current scale rather than from the start, so growth eases
            // out. Once _fraction reaches 1, Lerp returns _endScale exactly, which bounds the
            // loop; at speed 0.5 that is about 2 seconds.
            while (transform.localScale.x < _endScale.x)
            {
                _fraction += Time.deltaTime * _speed;
                transform.localScale = Vector3.Lerp(transform.localScale, _endScale, _fraction);
                yield return null;
            }

            //play explode animation
            _bubblePhasesAnim[0].gameObject.SetActive(false);

            // Phases from index 1 onward are each shown for 0.07 s in turn.
            for (int i=1;i<_bubblePhasesAnim.Length;i++)
            {
                _bubblePhasesAnim[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(0.07f);
                _bubblePhasesAnim[i].gameObject.SetActive(false);
            }

            // Deactivating the object ends the coroutine and leaves the bubble hidden until it is
            // spawned again.
            gameObject.SetActive(false);
        }
    }
}
