/*
 * Shatters a pane made of its first four children, each with a Rigidbody, by kicking them with
 * random impulses and torques of size up to 3. After one second it hides the object and puts the
 * pieces back where they started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreakingGlass : MonoBehaviour
{
    private Vector3[] _startingPosition;


    void Start()
    {

    }

    public void BreakGlassParts()
    {
        StartCoroutine(StartBreaking());
    }

    IEnumerator StartBreaking()
    {
        _startingPosition = new Vector3[4];

        for (int i = 0; i < 4; i++)
        {
            _startingPosition[i] = transform.GetChild(i).position;
            transform.GetChild(i).GetComponent<Rigidbody>().AddForce(
                Random.insideUnitSphere * 3, ForceMode.Impulse);
            transform.GetChild(i).GetComponent<Rigidbody>().AddTorque(
                Random.insideUnitSphere * 3, ForceMode.Impulse);
        }

        yield return new WaitForSeconds(1.0f);
        gameObject.SetActive(false);

        // The reset runs in the same resumption as SetActive(false), with no further yield, so the
        // deactivation does not cut it short.
        for (int j = 0; j < 4; j++)
        {
            transform.GetChild(j).GetComponent<Rigidbody>().velocity = Vector3.zero;
            transform.GetChild(j).position = _startingPosition[j];
        }
    }
}
