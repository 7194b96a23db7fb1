namespace jData
{
    /// <summary>
    /// Checks on server data before the client acts on it.
    /// </summary>
    public static class ValidateJsonHelper
    {
        /// <summary>
        /// A navigation target type names the jData class the server answers with when the
        /// label is followed (e.g. "jData.broadcast.radio.HomeListView"). A label without one is
        /// valid; one naming a type this client does not know is not, because it could not show
        /// the answer.
        /// </summary>
        public static bool IsNavigationTargetTypeValid(string navigationTargetType)
        {
            if (string.IsNullOrEmpty(navigationTargetType))
            {
                return true;
            }
            return typeof(ValidateJsonHelper).Assembly.GetType(navigationTargetType) != null;
        }
    }
}
