/*
 * Character asset with top and side textures applied by GameManager.reset.
 */
using UnityEngine;

[CreateAssetMenu]
public class StackCharacter : Character
{
    public Texture TopLeftTexture;
    public Texture TopRightTexture;

    public Texture SideLeftTexture;
    public Texture SideRightTexture;
}
