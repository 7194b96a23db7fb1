using System.Collections.Generic;

namespace jData.media
{
    /// <summary>
    /// Compilations the server found.
    /// </summary>
    public class CompilationResultSet
    {
        public List<Compilation> data;
    }
}
