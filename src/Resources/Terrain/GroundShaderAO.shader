Shader "Terrain/GroundShaderAO" { SubShader { Pass { } } }
