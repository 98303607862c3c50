/*
 * Keeps a cursor object snapped to the hex cell under the mouse each frame. It tints all child
 * renderers once at Awake and moves the cursor far out of view when the pointer is over UI or no
 * valid cell is hit.
 */
using UnityEngine;

namespace Strategy
{
    public class CursorHoneycomb : SuperBehaviour
    {
        private Vector3Int gridPos;
        [SerializeField] private Vector3 offset = Vector3.zero;
        [SerializeField] private Color color = Color.white;
        [SerializeField] private string colorProperty = "_TintColor";


        private void Awake()
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                // Reading Renderer.material gives each renderer its own material instance, so the
                // tint does not change the shared asset.
                r.material.SetColor(colorProperty, color);
            }
        }

        private void Update ()
        {
            // disable the cursor under the UI, or when the mouse is out of bounds
            if (TryGetLocation())
            {
                pos = HexGrid.grid.CellToWorld(gridPos) + offset;
            }
            else
            {
                // Instead of being disabled, the cursor is parked 1000 units above the origin.
                pos = Vector3.up * 1000;
            }
        }
        
        
        private bool TryGetLocation()
        {
            if (!GetWorldMousePos()) return false;
            if (eventSystem && eventSystem.IsPointerOverGameObject()) return false;
            // Uses hit from the successful GetWorldMousePos call. Only cells on layer z == 0 count
            // as valid.
            gridPos = HexGrid.grid.WorldToCell(hit.point);
            return gridPos.z == 0;
        }
    }
}
