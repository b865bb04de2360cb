/*
 * Callback signatures shared by the game: no-argument notices, Facebook results, and texture
 * loads, either typed or boxed as object.
 */
using System;
using UnityEngine;

public delegate void NoArgCallback();

public delegate void FacebookResultCallback(FBResult result);

public delegate void TextureCallback(Texture2D texture);

public delegate object TextureLoadedCallback(object texture, object url);

public delegate void TextureLoadedDelegate(Texture2D texture, string url);
