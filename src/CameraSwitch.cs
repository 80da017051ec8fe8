/*
 * Cycles through a set of objects, and each NextCamera call leaves only one of them active. A UI
 * text shows the name of the active object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour
{
    public GameObject[] objects;
    public Text text;

    int m_CurrentActiveObject;

    void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }

	public void NextCamera()
    {
        //algorithm for managing active object in arr
        int nextActiveObject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextActiveObject);
        }

        m_CurrentActiveObject = nextActiveObject;

        text.text = objects[m_CurrentActiveObject].name;
    }
}
