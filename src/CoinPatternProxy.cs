/*
 * Component whose Start and Update do nothing; it holds no state.
 */
using UnityEngine;

public class CoinPatternProxy : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
