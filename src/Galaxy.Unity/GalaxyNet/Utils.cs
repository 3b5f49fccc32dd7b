// Namespace imported by the protocol handlers (Client.cs); it holds no type the game uses.
namespace GalaxyNet.Utils
{
}
