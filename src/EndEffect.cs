/*
 * Returns a pooled particle effect to the pool under EffectKeyName once the effect and its
 * children have stopped, checking every half second after each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndEffect : HummingObject {

    public string EffectKeyName;
    //-------------------------------------
    //이펙트 완료시 자동으로 사라지는 스크립트

    private void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();

        // Without a ParticleSystem the loop never runs and the object is never returned.
        while (ps != null)
        {
            yield return new WaitForSeconds(0.5f);
            if (!ps.IsAlive(true))
            {
                HummingObjectPoolManager.instance.SaveObject(EffectKeyName,gameObject);
                break;
            }
        }
    }
}
