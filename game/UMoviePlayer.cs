using System;

/// <summary>
/// Shows a movie: the movie texture is its sprite.
/// </summary>
[Serializable]
public class UMoviePlayer : USprite
{
}
