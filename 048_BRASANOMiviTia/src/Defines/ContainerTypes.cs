/*
 * Three container kinds, named like the WPF layout panels.
 */
namespace BRASANO.MiviTia.Defines
{
    public enum ContainerTypes
    { 
        Canvas, Grid, Dock
    }
}
