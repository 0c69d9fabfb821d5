Shader "framework/_AlphaShader" { Properties { _MainTex ("Tex", 2D) = "white" {} _Color ("Color", Color) = (1,1,1,1) }
  SubShader { Tags { "Queue"="Transparent" } Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Lighting Off
    SetTexture [_MainTex] { constantColor [_Color] combine texture * constant } } } }
