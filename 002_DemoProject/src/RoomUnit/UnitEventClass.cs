/*
 * Generic event payload. SetValue returns the instance, so a payload can be built and passed in
 * one expression.
 */
using UnityEngine;

namespace RoomUnit
{
    public class UnitEventClass<T>
    {
        public UnitEventClass()
        {
        }

        public T Value { get; private set; }

        public UnitEventClass<T> SetValue(T value)
        {
            this.Value = value;

            return this;
        }
    }
}
