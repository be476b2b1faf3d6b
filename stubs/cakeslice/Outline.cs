// Stand-in for the cakeslice outline effect: a component that keeps its colour index and whether it shows.
using UnityEngine;

namespace cakeslice
{
    public class Outline : Behaviour
    {
        public int color;
    }
}
