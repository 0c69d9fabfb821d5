Shader "framework/_TextureShader" { Properties { _MainTex ("Tex", 2D) = "white" {} }
  SubShader { Tags { "Queue"="Transparent" } Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Lighting Off
    SetTexture [_MainTex] { combine texture } } } }
