/*
 * Counts stars earned through a coin animation. Active fires the animator's Active trigger;
 * OnAnimationFinished resets it and adds one to StarCounter. AlternativeAnimation instead restarts
 * the particles and adds the star 0.3 seconds later. Awake optionally instantiates the full-coins
 * prefab as a hidden child, which ShowFullCoins and HideFullCoins switch on and off; both need
 * that prefab to be assigned.
 */
using System.Collections;
using UnityEngine;

public class CoinUpgrader : MonoBehaviour
{
    public int StarCounter { get; private set; }
    [SerializeField] private ParticleSystem _particles;
    [SerializeField] private GameObject _fullCoinsAnimation;
    [SerializeField] private Animator _animator;

    /// <summary>
    /// Parameter names are hashed once per instance, so the animator calls avoid string lookups.
    /// </summary>
    private readonly int _animatorActive = Animator.StringToHash("Active");
    private readonly int _animatorHide = Animator.StringToHash("Hide");

    private bool _isActive;
    private GameObject _targetCoinAnimation;

    private void Awake()
    {
        if (_fullCoinsAnimation == null)
            return;

        _targetCoinAnimation = Instantiate(_fullCoinsAnimation, transform);
        _targetCoinAnimation.SetActive(false);
    }

    public void Active()
    {
        _isActive = true;
        _animator.SetTrigger(_animatorActive);
    }

    public void Hide()
    {
        _animator.SetBool(_animatorHide, true);
    }


    private IEnumerator AlternativeAnimation()
    {
        ActiveParticles();

        yield return new WaitForSeconds(0.3f);

        AddCoins();
    }

    /// <summary>
    /// Evento invocado desde el Animator al finalizar de hacer visibles las 3 Monedas para resetear la animación y aportar el valor de 'looted'
    /// </summary>
    private void OnAnimationFinished()
    {
        // Clearing the trigger keeps an unconsumed Active from starting the animation again.
        _animator.ResetTrigger(_animatorActive);
        AddCoins();
    }

    private void AddCoins()
    {
        StarCounter++;
    }

    public void ActiveParticles()
    {
        // Stopping first makes Play restart the system from the beginning even if it is
        // mid-emission.
        _particles.Stop();
        _particles.Play();
    }

    public void ShowFullCoins()
    {
        _targetCoinAnimation.SetActive(true);
    }

    public void HideFullCoins()
    {
        _targetCoinAnimation.SetActive(false);
    }
}
