/*
 * Adds a shared offset that grows by 1000 per started instance to every child renderer's sorting
 * order: the first instance adds 1000, the second 2000.
 */
using UnityEngine;

public class IncreaseSortingOrder : MonoBehaviour {
    private static int renderOrderOffset = 0;

    // Use this for initialization
    void Start() {
        renderOrderOffset += 1000;
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers) {
            r.sortingOrder = r.sortingOrder + renderOrderOffset;
        }
    }
}
