using System;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Item of symbol library.
	/// </summary>
	[Serializable]
	public struct SymbolLibraryItem
	{
        /// <summary>
        /// Item name.
        /// </summary>
		public string Name;

        /// <summary>
        /// Item description.
        /// </summary>
		public string Description;

        /// <summary>
        /// Item group name.
        /// </summary>
		public string Group;

        /// <summary>
        /// Item unique ID.
        /// </summary>
        public int Id;

        /// <summary>
		/// Symbol.
		/// </summary>
		public ISymbol Symbol;
	}
}
