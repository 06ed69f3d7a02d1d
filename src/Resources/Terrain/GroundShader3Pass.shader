Shader "Terrain/GroundShader3Pass" { SubShader { Pass { } } }
