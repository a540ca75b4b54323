/*
 * Volley of child arrows that can be fired again and again: Awake records each child's pieces, and
 * StartRain resets and relaunches them all.
 */
using UnityEngine;

public class ArrowRain : MonoBehaviour
{
    private GameObject[] arrowObjects;
    private Transform[] arrowTransforms;
    private Vector3[] arrowStartPos;

    private Arrow[] arrows;

    private void Awake()
    {
        var rainTransform = transform;

        arrowObjects = new GameObject[rainTransform.childCount];
        arrowTransforms = new Transform[arrowObjects.Length];
        arrowStartPos = new Vector3[arrowObjects.Length];
        arrows = new Arrow[arrowObjects.Length];
        // The four arrays are parallel, so index i refers to the same child in each.
        for (int i = 0; i < arrows.Length; ++i)
        {
            arrowTransforms[i] = rainTransform.GetChild(i);
            arrowObjects[i] = arrowTransforms[i].gameObject;
            // Local start positions let the volley begin again from the same layout wherever the
            // parent has moved.
            arrowStartPos[i] = arrowTransforms[i].localPosition;
            // Every child needs an Arrow component, because StartRain calls SetAttr on each entry
            // with no null check.
            arrows[i] = arrowTransforms[i].GetComponent<Arrow>();
        }
    }

    internal void StartRain(Unit owner, int pow, GameEnum.AttackType element = GameEnum.AttackType.NEUTRAL, int ailment = 0)
    {
        for (int i = 0; i < arrows.Length; ++i)
        {
            // Position and attributes are set before activation, so each arrow is enabled already
            // in place and armed.
            arrowTransforms[i].localPosition = arrowStartPos[i];
            arrows[i].SetAttr(owner, pow, element, ailment);
            arrowObjects[i].SetActive(true);
        }
    }
}
