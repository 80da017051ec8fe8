/*
 * Instantiates the menu UI prefab once when this object wakes.
 */
using UnityEngine;

public class MenuSceneLoader : MonoBehaviour
{
    public GameObject menuUI;

    GameObject m_Go;

    void Awake()
    {
        if (m_Go == null)
            m_Go = Instantiate(menuUI);
    }
}
