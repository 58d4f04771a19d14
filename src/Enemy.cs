/*
 * Shared base for enemies: it keeps a state with a change event, mirrors the object by negating
 * its x scale, and records whether a Player-tagged object is touching it.
 */
using System;
using System.Collections;
using UnityEngine;

public class Enemy: MonoBehaviour
{
    
    protected bool canFlip = true;
    protected bool playerHere;  

    public event System.Action<EnemyState> OnStateChanged = delegate { }; 

    public EnemyState currentState { get; protected set; }

    protected void SetState(EnemyState state)
    {
        // Setting the same state again is ignored, so listeners hear only real changes.
        if (currentState == state) return;
        currentState = state;
        OnStateChanged(state);
    }

    protected void Flip()
    {
        FlipImmideatly();
    }

    protected void FlipImmideatly()
    {
        UnityEngine.Vector3 scaler = transform.localScale;
        // Negating x a second time restores the original facing.
        scaler.x = -scaler.x;
        transform.localScale = scaler;
    }

    IEnumerator FlipReset()
    {
        yield return new WaitForSeconds(0.5f);
        canFlip = true;
    }


    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            playerHere = true;
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            playerHere = false;
        }
    }
}
