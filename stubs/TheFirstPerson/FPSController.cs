// Replacement for the outside first-person controller asset, which no registry serves: only what the project
// calls. It does not move the player; AcceptingInput is false while input is blocked.
using UnityEngine;

namespace TheFirstPerson
{
    public class FPSController : MonoBehaviour
    {
        public bool AcceptingInput = true;
    }
}
