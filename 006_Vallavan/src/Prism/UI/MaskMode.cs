namespace Prism.UI;

//* What a mask image's pixels mean: the image's alpha is the mask, the image's luminance is the mask, or the browser picks each image by content type
public enum MaskMode : byte
{
  //* "match-source": here an image is its own alpha, matching the padded-PNG masks so far
  MatchSource,
  /// <summary>
  /// MatchSource is 0 and is the default. Alpha and Luminance choose the meaning explicitly.
  /// </summary>
  Alpha,
  Luminance
}
