using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace AgainstTheDead
{
    /// <summary>
    /// Writes the game's six effects as MonoGame 3.8.3 DesktopGL .xnb files, since the effect compiler
    /// (mgfxc) does not run on Linux: an XNB v5 file whose EffectReader payload is an MGFX v10 OpenGL
    /// blob with plain GLSL 1.10. Puppets are drawn flat in MatColor (no skinning), walls sample
    /// WallTexture times the light. Usage: EffectWriter [output folder]
    /// </summary>
    internal static class clsEffectWriter
    {
        private const byte cstScalar = 0, cstVector = 1, cstMatrix = 2, cstObject = 3;  // EffectParameterClass
        private const byte cstSingle = 3, cstTexture2D = 7;                               // EffectParameterType
        private const byte cstPosition = 0, cstTexCoord = 2, cstNormal = 3;               // VertexElementUsage

        /// <summary>
        /// One effect parameter; lngVsReg / lngPsReg is its first vec4 register in the vertex or
        /// pixel shader's constant buffer, -1 when that shader does not read it.
        /// </summary>
        private class clsParam
        {
            public string strName;
            public byte bytClass, bytType;
            public int lngRows, lngCols, lngElements, lngVsReg = -1, lngPsReg = -1;
            public float[] arrValues;
        }

        // Row vector times the matrix at registers r..r+3 (SetValue(Matrix) stores the transpose).
        private const string cstVsHead = @"uniform vec4 posFixup;
attribute vec4 vs_v0;
attribute vec4 vs_v1;
attribute vec4 vs_v2;
varying vec4 vTexCoord;
varying float vShade;
vec4 xf(vec4 v, int r)
{
    return vec4(dot(v, vs_uniforms_vec4[r]), dot(v, vs_uniforms_vec4[r + 1]), dot(v, vs_uniforms_vec4[r + 2]), dot(v, vs_uniforms_vec4[r + 3]));
}
";
        // MonoGame's Direct3D to OpenGL fix-ups (render-target flip, half pixel, depth range).
        private const string cstVsTail = @"
    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
";

        public static int Main(string[] args)
        {
            string strOutDir = (0 < args.Length) ? args[0] : ".";

            Directory.CreateDirectory(strOutDir);
            WritePuppet(strOutDir, "PuppetShaderNoTxt", false, false);
            WritePuppet(strOutDir, "PuppetShaderPC", true, false);
            WritePuppet(strOutDir, "PuppetShader4Faces", true, true);
            WriteWall(strOutDir, "WallShaderGrad", true, false);
            WriteWall(strOutDir, "WallShaderGate", false, true);
            WriteWall(strOutDir, "WallShaderPC", false, false);
            return 0;
        }

        /// <summary>
        /// Technique tchBones with every parameter clsPuppet sets. Vertex input: Position, Normal.
        /// </summary>
        private static void WritePuppet(string strOutDir, string strName, bool blnTexture, bool blnFaces)
        {
            List<clsParam> lstParams = new List<clsParam>();

            lstParams.Add(Prm("MatColor", cstVector, 1, 4, -1, 0, 1f, 1f, 1f, 1f));
            lstParams.Add(Prm("MatColorHighLight", cstVector, 1, 4, -1, -1, 0f, 0f, 0f, 0f));
            lstParams.Add(Prm("MatColorLowLight", cstVector, 1, 4, -1, -1, 0f, 0f, 0f, 0f));
            lstParams.Add(Mtx("Bones", -1));
            lstParams[3].lngElements = 58;
            lstParams.Add(Mtx("World", 0));
            lstParams.Add(Mtx("View", 4));
            lstParams.Add(Mtx("Projection", 8));
            lstParams.Add(Mtx("WorldRotation", -1));
            if (blnTexture)
            {
                lstParams.Add(Prm("Texture", cstObject, 0, 0, -1, -1));
            }
            if (blnFaces)
            {
                lstParams.Add(Prm("FaceOffset", cstScalar, 1, 1, -1, -1, 0f));
            }
            string strVs = @"
void main()
{
    gl_Position = xf(xf(xf(vec4(vs_v0.xyz, 1.0), 0), 4), 8);
    vShade = 0.65 + 0.35 * max(dot(normalize(xf(vec4(vs_v1.xyz, 0.0), 0).xyz), vec3(0.36, 0.8, 0.48)), 0.0);";
            string strPs = @"
varying float vShade;
void main()
{
    gl_FragColor = vec4(ps_uniforms_vec4[0].rgb * vShade, 1.0);
}
";
            Save(strOutDir, strName, "tchBones", lstParams, strVs, strPs, new byte[] { cstPosition, cstNormal }, -1);
        }

        /// <summary>
        /// Technique tchWallShader with every parameter the walls set. The gate first turns its model
        /// by GateRotation, the gradient wall is also dimmed by LightCurtain. Vertex input: Position,
        /// Normal, TextureCoordinate.
        /// </summary>
        private static void WriteWall(string strOutDir, string strName, bool blnCurtain, bool blnGate)
        {
            List<clsParam> lstParams = new List<clsParam>();

            lstParams.Add(Prm("WallTexture", cstObject, 0, 0, -1, -1));
            lstParams.Add(Prm("LightPercent", cstScalar, 1, 1, -1, 0, 1f));
            lstParams.Add(Prm("LightCurtain", cstScalar, 1, 1, -1, blnCurtain ? 1 : -1, 1f));
            lstParams.Add(Prm("SurroundLightPrcnt", cstVector, 1, 4, -1, -1, 1f, 1f, 1f, 1f));
            lstParams.Add(Mtx("World", 0));
            lstParams.Add(Mtx("View", 4));
            lstParams.Add(Mtx("Projection", 8));
            lstParams.Add(Mtx("GateRotation", blnGate ? 12 : -1));
            string strVs = @"
void main()
{
    vec4 vecModel = " + (blnGate ? "xf(vec4(vs_v0.xyz, 1.0), 12)" : "vec4(vs_v0.xyz, 1.0)") + @";
    gl_Position = xf(xf(xf(vecModel, 0), 4), 8);
    vShade = 0.7 + 0.3 * abs(dot(normalize(xf(vec4(vs_v1.xyz, 0.0), 0).xyz), vec3(0.36, 0.8, 0.48)));
    vTexCoord = vs_v2;";
            string strPs = @"
uniform sampler2D ps_s0;
varying vec4 vTexCoord;
varying float vShade;
void main()
{
    gl_FragColor = vec4(texture2D(ps_s0, vTexCoord.xy).rgb * vShade * ps_uniforms_vec4[0].x" + (blnCurtain ? " * ps_uniforms_vec4[1].x" : "") + @", 1.0);
}
";
            Save(strOutDir, strName, "tchWallShader", lstParams, strVs, strPs, new byte[] { cstPosition, cstNormal, cstTexCoord }, 0);
        }

        private static clsParam Prm(string strName, byte bytClass, int lngRows, int lngCols, int lngVsReg, int lngPsReg, params float[] arrValues)
        {
            return new clsParam { strName = strName, bytClass = bytClass, bytType = (bytClass == cstObject) ? cstTexture2D : cstSingle,
                lngRows = lngRows, lngCols = lngCols, lngVsReg = lngVsReg, lngPsReg = lngPsReg, arrValues = arrValues };
        }

        private static clsParam Mtx(string strName, int lngVsReg)
        {
            return Prm(strName, cstMatrix, 4, 4, lngVsReg, -1, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
        }

        /// <summary>
        /// MGFX body: constant buffers (0 vertex, 1 pixel), the two shaders, the parameters and one
        /// technique with one pass; wrapped as MGFX, then as XNB. The file is rewritten only when it
        /// changed, so the copy to the output folder stays incremental.
        /// </summary>
        private static void Save(string strOutDir, string strName, string strTechnique, List<clsParam> lstParams,
            string strVs, string strPs, byte[] arrAttributes, int lngSamplerParam)
        {
            MemoryStream stmBody = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stmBody);
            int[] arrRegs = new int[2];
            int i;

            w.Write(2);
            for (int lngStage = 0; lngStage < 2; lngStage++)
            {
                List<int> lstUsed = new List<int>();
                for (i = 0; i < lstParams.Count; i++)
                {
                    int lngReg = (lngStage == 0) ? lstParams[i].lngVsReg : lstParams[i].lngPsReg;
                    if (0 <= lngReg)
                    {
                        lstUsed.Add(i);
                        arrRegs[lngStage] = Math.Max(arrRegs[lngStage], lngReg + ((lstParams[i].bytClass == cstMatrix) ? 4 : 1));
                    }
                }
                w.Write((lngStage == 0) ? "vs_uniforms_vec4" : "ps_uniforms_vec4");
                w.Write((short)(arrRegs[lngStage] * 16));
                w.Write(lstUsed.Count);
                foreach (int lngIndex in lstUsed)
                {
                    w.Write(lngIndex);
                    w.Write((ushort)(16 * ((lngStage == 0) ? lstParams[lngIndex].lngVsReg : lstParams[lngIndex].lngPsReg)));
                }
            }

            // Shaders: isVertex, GLSL, samplers, constant buffer indices, attributes (name, usage, index, 0)
            w.Write(2);
            WriteCode(w, true, "uniform vec4 vs_uniforms_vec4[" + arrRegs[0] + "];\n" + cstVsHead + strVs + cstVsTail);
            w.Write((byte)0);
            w.Write(new byte[] { 1, 0, (byte)arrAttributes.Length });
            for (i = 0; i < arrAttributes.Length; i++)
            {
                w.Write("vs_v" + i);
                w.Write(new byte[] { arrAttributes[i], 0, 0, 0 });
            }
            WriteCode(w, false, "uniform vec4 ps_uniforms_vec4[" + arrRegs[1] + "];\n" + strPs);
            if (lngSamplerParam < 0)
            {
                w.Write((byte)0);
            }
            else
            {
                // one 2D sampler: texture slot 0, sampler slot 0, no sampler state, GLSL name, parameter
                w.Write(new byte[] { 1, 0, 0, 0, 0 });
                w.Write("ps_s0");
                w.Write((byte)lngSamplerParam);
            }
            w.Write(new byte[] { 1, 1, 0 });

            w.Write(lstParams.Count);
            foreach (clsParam prmItem in lstParams)
            {
                WriteParam(w, prmItem, prmItem.strName, prmItem.lngElements);
            }

            // technique, no annotations, one pass "P0", no annotations, shaders 0 and 1, no render states
            w.Write(1);
            w.Write(strTechnique);
            w.Write(0);
            w.Write(1);
            w.Write("P0");
            w.Write(0);
            w.Write(0);
            w.Write(1);
            w.Write(new byte[] { 0, 0, 0 });

            byte[] arrXnb = Wrap(stmBody.ToArray());
            string strPath = Path.Combine(strOutDir, strName + ".xnb");
            if (!File.Exists(strPath) || !File.ReadAllBytes(strPath).SequenceEqual(arrXnb))
            {
                File.WriteAllBytes(strPath, arrXnb);
            }
        }

        private static void WriteCode(BinaryWriter w, bool blnVertex, string strGlsl)
        {
            byte[] arrCode = Encoding.ASCII.GetBytes(strGlsl);

            w.Write(blnVertex);
            w.Write(arrCode.Length);
            w.Write(arrCode);
        }

        /// <summary>
        /// Class, type, name, semantic, no annotations, rows, columns, the elements (each a full
        /// record with no name), no struct members, then the values of a Single with no elements.
        /// </summary>
        private static void WriteParam(BinaryWriter w, clsParam prmItem, string strName, int lngElements)
        {
            w.Write(new byte[] { prmItem.bytClass, prmItem.bytType });
            w.Write(strName);
            w.Write("");
            w.Write(0);
            w.Write(new byte[] { (byte)prmItem.lngRows, (byte)prmItem.lngCols });
            w.Write(lngElements);
            for (int i = 0; i < lngElements; i++)
            {
                WriteParam(w, prmItem, "", 0);
            }
            w.Write(0);
            if ((lngElements == 0) && (prmItem.bytType == cstSingle))
            {
                foreach (float dblValue in prmItem.arrValues)
                {
                    w.Write(dblValue);
                }
            }
        }

        /// <summary>
        /// MGFX: "MGFX", version 10, profile 0 (OpenGL), the effect key (MonoGame's hash of the body),
        /// body, "MGFX". XNB: "XNBd", version 5, flags 0, file size, one type reader (EffectReader),
        /// no shared resources, reader index 1, the MGFX length and bytes.
        /// </summary>
        private static byte[] Wrap(byte[] arrBody)
        {
            MemoryStream stmOut = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stmOut);
            int lngHash;

            unchecked
            {
                lngHash = (int)2166136261;
                foreach (byte bytItem in arrBody)
                {
                    lngHash = (lngHash ^ bytItem) * 16777619;
                }
                lngHash += lngHash << 13;
                lngHash ^= lngHash >> 7;
                lngHash += lngHash << 3;
                lngHash ^= lngHash >> 17;
                lngHash += lngHash << 5;
            }
            w.Write(Encoding.ASCII.GetBytes("XNBd"));
            w.Write(new byte[] { 5, 0 });
            w.Write(0);
            w.Write7BitEncodedInt(1);
            w.Write("Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework");
            w.Write(0);
            w.Write7BitEncodedInt(0);
            w.Write7BitEncodedInt(1);
            w.Write(arrBody.Length + 14);
            w.Write(Encoding.ASCII.GetBytes("MGFX"));
            w.Write(new byte[] { 10, 0 });
            w.Write(lngHash);
            w.Write(arrBody);
            w.Write(Encoding.ASCII.GetBytes("MGFX"));
            stmOut.Position = 6;
            w.Write((int)stmOut.Length);
            return stmOut.ToArray();
        }
    }
}
