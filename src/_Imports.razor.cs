/*
 * Gives the partial _Imports class an Execute method that does nothing.
 */
namespace QualeLix
{
    public partial class _Imports
    {
        protected void Execute() { }
    }
}
