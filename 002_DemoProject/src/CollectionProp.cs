    /// <summary>
    /// Pairs a sprite name with a node index as one plain value.
    /// </summary>
    public struct CollectionProp
    {
        public string spriteName;
        public int      nodeIndex;
    }
