/*
 * Immutable description of one filter function: its name and the number of arguments it takes,
 * both fixed by the constructor and exposed read-only.
 */
namespace DraneVio.Content.OGC.Capabilities.Filtering
{
    public class FunctionFiltering
    {
        public FunctionFiltering(string functionName, int argumentCount)
        {
            this.name = functionName;
            this.totalArguments = argumentCount;
        }
        
        private string name;
        public string Name { get { return this.name; } }

        private int totalArguments;
        public int TotalArguments { get { return this.totalArguments; } }

    }
}
