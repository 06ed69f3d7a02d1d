Shader "Terrain/GroundShaderAO3Pass" { SubShader { Pass { } } }
