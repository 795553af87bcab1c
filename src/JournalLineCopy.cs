/*
 * Holds a pair of journal lines, one named as the source and one as the destination.
 */
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer
{
    internal class JournalLineCopy
    {
        public IJournalLine Source { get; set; }
        public IJournalLine Destination { get; set; }
    }
}
