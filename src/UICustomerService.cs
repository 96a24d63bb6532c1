/*
 * Declares Unity lifecycle hooks and a logout click handler, all with empty bodies.
 */
using UnityEngine;

public class UICustomerService : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void OnClickLogout()
    {

    }
}
