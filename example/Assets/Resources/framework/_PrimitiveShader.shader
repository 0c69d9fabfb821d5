Shader "framework/_PrimitiveShader" { Properties { _Color ("Color", Color) = (1,1,1,1) }
  SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Lighting Off Color [_Color] } } }
