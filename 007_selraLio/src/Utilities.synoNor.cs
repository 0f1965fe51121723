namespace _selraLio
{
    public partial class Utilities
    {
        /// <summary>
        /// Who uses this instance, as ISqlBase.Owner and IEvalManager.Owner name theirs (2Serve: the
        /// task and environment).
        /// </summary>
        public string Owner { get; set; }
    }
}
