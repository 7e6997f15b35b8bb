namespace BMCommon
{
    /// <summary>
    /// The same data root as DataContainer&lt;Data.Root&gt;.Data.
    /// </summary>
    public static class DataContainer
    {
        public static global::Data.Root Data
        {
            get { return global::DataContainer<global::Data.Root>.Data; }
        }
    }
}
