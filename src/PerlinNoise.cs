/*
 * Builds layered value noise on a 2D grid. GenerateNoise2D fills a grid with uniform random values
 * in 0 to 1. GenerateSmoothNoise2D samples that grid every 2^octave cells and blends between the
 * samples with wrap-around. GeneratePerlinNoise2D builds one smoothed layer per octave and
 * combines them as a weighted average.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class PerlinNoise
{

    public static float[,] GenerateNoise2D(int width, int height)
    {
        float[,] result = new float[height, width];
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                result[i, j] = UnityEngine.Random.Range(0f, 1f);
            }
        }
        return result;
    }

    public static float[,] GenerateSmoothNoise2D(float[,] baseNoise, int octave, bool ignoreMinusOne = false)
    {
        int width = baseNoise.GetLength(0);
        int height = baseNoise.GetLength(1);

        float[,] smoothNoise = new float[width, height];

        int period = (int)Mathf.Pow(2f, octave); //calculates 2^k
        float freq = 1f / period;   //calculates 1/2^k

        for (int i = 0; i < width; i++)
        {
            // i / period is integer division, so l0 is i rounded down to a multiple of period and
            // l1 is the next sample, wrapping past the edge. With octave 2 (period 4) and i = 6:
            // l0 = 4, l1 = 8 % width, fl = 0.5.
            int l0 = Mathf.FloorToInt((float)(i / period)) * period;
            int l1 = (l0 + period) % width;
            float fl = (i - l0) * freq;

            for (int j = 0; j < height; j++)
            {
                int k0 = Mathf.FloorToInt((float)(j / period)) * period;
                int k1 = (k0 + period) % height;
                float fk = (j - k0) * freq;

                float top = InterpolateCosine(baseNoise[l0, k0], baseNoise[l1, k0], fl, ignoreMinusOne);
                float bottom = InterpolateCosine(baseNoise[l0, k1], baseNoise[l1, k1], fl, ignoreMinusOne);

                smoothNoise[i, j] = InterpolateCosine(top, bottom, fk, ignoreMinusOne);
            }
        }

        return smoothNoise;
    }

    public static float[,] GeneratePerlinNoise2D(float[,] noise, int octaveCount, float persistance = 0.5f)
    {
        int width = noise.GetLength(0);
        int height = noise.GetLength(1);

        List<float[,]> smoothNoise = new List<float[,]>();

        for (int i = 0; i < octaveCount; i++)
        {
            smoothNoise.Add(GenerateSmoothNoise2D(noise, i, false));
        }

        float[,] perlinNoise = new float[width, height];
        float amplitude = 1f;
        float totalAmplitude = 0f;

        // Octaves run from coarsest to finest, and amplitude is scaled before use. With 3 octaves
        // and persistance 0.5, the weights are 0.5, 0.25 and 0.125, for a total of 0.875.
        for (int i = octaveCount - 1; i >= 0; i--)
        {
            amplitude *= persistance;
            totalAmplitude += amplitude;

            for (int j = 0; j < width; j++)
            {
                for (int k = 0; k < height; k++)
                {
                    perlinNoise[j, k] += smoothNoise[i][j, k] * amplitude;
                }
            }
        }

        for (int j = 0; j < width; j++)
        {
            for (int k = 0; k < height; k++)
            {
                // Dividing by the summed weights keeps each result within the range of the input
                // values.
                perlinNoise[j, k] /= totalAmplitude;
            }
        }

        return perlinNoise;
    }


    public static float InterpolateCosine(float a, float b, float t, bool ignoreMinusOne = false)
    {
        // When enabled, -1 marks a missing sample: the other value is returned unchanged, or -1 if
        // both are missing.
        if (ignoreMinusOne)
        {
            if (a == -1f || b == -1f)
            {
                if (a != -1f)
                {
                    return a;
                }
                else if (b != -1f)
                {
                    return b;
                }
                else
                {
                    return -1f;
                }
            }
        }

        // Blends with Mathf.SmoothStep, which eases t before moving from a to b.
        return Mathf.SmoothStep(a, b, t);
    }
}
