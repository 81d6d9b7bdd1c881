namespace Galsavel.Milefen.UI.WebAdmin
{
    /// <summary>
    /// Changing this name changes the variable name the client receives.
    /// </summary>
    public static class ReadOnlyConfiguration
    {
        /// <summary>
        /// Nombre de la variable dinamica que se entregan al cliente para la personalizacion
        /// esta informacion viene en el app.settings
        /// </summary>
        public static readonly string UIVariableName = "UIDynamicVariable";
    }
}
