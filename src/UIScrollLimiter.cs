/*
 * Each frame clamps a ScrollRect's vertical normalized position down to the limit from SetLimit
 * and halts any remaining scroll motion; the limit is 0 until set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollLimiter : MonoBehaviour
{
    private float _limit;
    private ScrollRect _scroll;

    public void SetLimit(float limit)
    {
        _limit = limit;
    }

    void Awake()
    {
        _scroll = GetComponent<ScrollRect>();
    }

    void Update()
    {
        if (_scroll.normalizedPosition.y > _limit)
        {
            _scroll.normalizedPosition = new Vector2(_scroll.normalizedPosition.x, _limit);
            _scroll.StopMovement();
        }
    }
}
