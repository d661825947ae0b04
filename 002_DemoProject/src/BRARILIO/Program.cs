/*
 * Declares an interface named Program with one parameterless method, Fun.
 */
using UnityEngine;

namespace BRARILIO
{
    interface Program
    {
        void Fun();
    }
}
