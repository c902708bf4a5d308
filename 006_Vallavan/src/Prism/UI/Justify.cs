/*
 * Byte-sized main-axis distribution modes; FlexStart is zero, so it is the default value.
 */
namespace Prism.UI;

//* Yoga justify-content
public enum Justify : byte
{
  FlexStart,
  Center,
  FlexEnd,
  SpaceBetween,
  SpaceAround,
  SpaceEvenly,
  Stretch
}
