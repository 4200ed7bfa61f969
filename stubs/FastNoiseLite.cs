// Stand-in for the FastNoiseLite noise library: a small gradient noise of its own with the setters the scripts call.
using System;

public class FastNoiseLite
{
    /// <summary>
    /// The library's enums also name other noise types (such as Perlin and Cellular) and other
    /// fractal types (such as Ridged and PingPong); this stub offers only these.
    /// </summary>
    public enum NoiseType { OpenSimplex2 }
    public enum FractalType { None, FBm }

    // Raw gradient noise stays well inside -1..1; these spread it so that its extremes reach about +-1.
    const float Spread2 = 2.0f, Spread3 = 1.7f;

    readonly int seed;
    float frequency = 0.01f, lacunarity = 2f, gain = 0.5f, weightedStrength;
    int octaves = 3;
    FractalType fractal = FractalType.None;

    public FastNoiseLite(int seed = 1337) { this.seed = seed; }

    /// <summary>
    /// The type is ignored. Every setting samples this stub's own lattice gradient noise rather
    /// than OpenSimplex2, so the library gives different values for the same seed and point.
    /// </summary>
    public void SetNoiseType(NoiseType type) { }
    public void SetFrequency(float f) { frequency = f; }
    public void SetFractalType(FractalType type) { fractal = type; }
    public void SetFractalOctaves(int n) { octaves = Math.Max(1, n); }
    public void SetFractalLacunarity(float l) { lacunarity = l; }
    public void SetFractalGain(float g) { gain = g; }
    public void SetFractalWeightedStrength(float w) { weightedStrength = w; }

    public float GetNoise(float x, float y) => Fractal(x, y, 0, false);
    public float GetNoise(float x, float y, float z) => Fractal(x, y, z, true);

    float Fractal(float x, float y, float z, bool threeD)
    {
        int count = fractal == FractalType.None ? 1 : octaves;
        float sum = 0, amp = 1, total = 0, f = frequency;
        for (int i = 0; i < count; i++)
        {
            float n = threeD ? Noise3(seed + i, x * f, y * f, z * f) : Noise2(seed + i, x * f, y * f);
            sum += n * amp;
            total += amp;
            amp *= gain * (1 - weightedStrength + weightedStrength * (n + 1) * 0.5f);
            f *= lacunarity;
        }
        return total > 0 ? Math.Clamp(sum / total, -1f, 1f) : 0f;
    }

    static uint Hash(int s, int x, int y, int z)
    {
        uint h = (uint)s ^ (uint)x * 73856093u ^ (uint)y * 19349663u ^ (uint)z * 83492791u;
        h ^= h >> 16; h *= 0x7feb352du; h ^= h >> 15; h *= 0x846ca68bu; h ^= h >> 16;
        return h;
    }

    static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
    static float Lerp(float a, float b, float t) => a + (b - a) * t;

    static float Grad2(int s, int x, int y, float dx, float dy)
    {
        double angle = (Hash(s, x, y, 0) & 1023) * (Math.PI * 2 / 1024);
        return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
    }

    static float Grad3(int s, int x, int y, int z, float dx, float dy, float dz)
    {
        // One of the twelve cube edge directions.
        switch (Hash(s, x, y, z) % 12)
        {
            case 0: return dx + dy; case 1: return -dx + dy; case 2: return dx - dy; case 3: return -dx - dy;
            case 4: return dx + dz; case 5: return -dx + dz; case 6: return dx - dz; case 7: return -dx - dz;
            case 8: return dy + dz; case 9: return -dy + dz; case 10: return dy - dz; default: return -dy - dz;
        }
    }

    // The sample point is turned and shifted off the lattice, so that whole-number inputs do not all land on lattice points.
    const float C1 = 0.5403023f, S1 = 0.84147096f, Shift = 0.3183f;

    static float Noise2(int s, float x, float y)
    {
        (x, y) = (C1 * x - S1 * y + Shift, S1 * x + C1 * y + Shift);
        int x0 = (int)MathF.Floor(x), y0 = (int)MathF.Floor(y);
        float fx = x - x0, fy = y - y0, u = Fade(fx), v = Fade(fy);
        float a = Lerp(Grad2(s, x0, y0, fx, fy), Grad2(s, x0 + 1, y0, fx - 1, fy), u);
        float b = Lerp(Grad2(s, x0, y0 + 1, fx, fy - 1), Grad2(s, x0 + 1, y0 + 1, fx - 1, fy - 1), u);
        return Math.Clamp(Lerp(a, b, v) * Spread2, -1f, 1f);
    }

    static float Noise3(int s, float x, float y, float z)
    {
        (x, z) = (C1 * x - S1 * z, S1 * x + C1 * z);
        (x, y) = (C1 * x - S1 * y + Shift, S1 * x + C1 * y + Shift);
        z += Shift;
        int x0 = (int)MathF.Floor(x), y0 = (int)MathF.Floor(y), z0 = (int)MathF.Floor(z);
        float fx = x - x0, fy = y - y0, fz = z - z0, u = Fade(fx), v = Fade(fy), w = Fade(fz);
        float Corner(int i, int j, int k) => Grad3(s, x0 + i, y0 + j, z0 + k, fx - i, fy - j, fz - k);
        float a = Lerp(Lerp(Corner(0, 0, 0), Corner(1, 0, 0), u), Lerp(Corner(0, 1, 0), Corner(1, 1, 0), u), v);
        float b = Lerp(Lerp(Corner(0, 0, 1), Corner(1, 0, 1), u), Lerp(Corner(0, 1, 1), Corner(1, 1, 1), u), v);
        return Math.Clamp(Lerp(a, b, w) * Spread3, -1f, 1f);
    }
}
