/*
 * A MonoBehaviour whose Start and Update run no code.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour
{

  
    void Start()
    {

    }

    void Update()
    {

    }

}
