/*
 * Picks one of four fixed layouts for a grid type, returns its relation groups and publishes the
 * matching burrow order in GeneratedBurrowIndexes. Each layout lists burrow indexes in consecutive
 * groups, pairs for the Matrix2xN types and triples for the Matrix3xN ones, and the returned
 * Relations follow those groups. For Matrix3x4 and Matrix2x4 each relation holds its group's
 * indexes unchanged. For the other types the first value is kept and later values are shifted by a
 * fixed amount per type.
 */
using UnityEngine;

namespace Contents.Motors.Motor4
{
    public class RelationsGenerator
    {
        /// <summary>
        /// Written only by GenerateRelations and only for the six handled types; the fallback path
        /// leaves the previous array in place, which is null before any handled call.
        /// </summary>
        public int[] GeneratedBurrowIndexes { get; private set; }

        /// <summary>
        /// Returns one Relations per index group, in the same order as the groups in
        /// GeneratedBurrowIndexes except for Matrix3x4 option 0; option is drawn before the type
        /// switch, so the fallback path also consumes one random value.
        /// </summary>
        public Motor4Controller.Relations[] GenerateRelations(Motor4Controller.RelationsType relation)
        {
            // Unity's integer Random.Range excludes the upper bound, so option is 0..3 and each
            // handled type's inner switch always returns.
            var option = Random.Range(0, 4);

            switch (relation)
            {
                // Six indexes as two triples; each relation keeps the triple's first index and
                // adds 2 to the second and 4 to the third, so option 0 maps (0,2,5) to {0,4,9} and
                // (1,3,4) to {1,5,8}.
                case Motor4Controller.RelationsType.Matrix3x2:
                    GeneratedBurrowIndexes = new int[6];
                    switch (option)
                    {
                        case 0:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 2;
                            GeneratedBurrowIndexes[2] = 5;
                            GeneratedBurrowIndexes[3] = 1;
                            GeneratedBurrowIndexes[4] = 3;
                            GeneratedBurrowIndexes[5] = 4;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 4, 9 }),
                                new Motor4Controller.Relations(new[] { 1, 5, 8 })
                            };
                        // Triples (0,3,5) and (1,2,4) become {0,5,9} and {1,4,8}.
                        case 1:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 3;
                            GeneratedBurrowIndexes[2] = 5;
                            GeneratedBurrowIndexes[3] = 1;
                            GeneratedBurrowIndexes[4] = 2;
                            GeneratedBurrowIndexes[5] = 4;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 5, 9 }),
                                new Motor4Controller.Relations(new[] { 1, 4, 8 })
                            };
                        // The same two triples as option 1 in the other order, (1,2,4) then
                        // (0,3,5), so the relation starting at 1 comes first.
                        case 2:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 2;
                            GeneratedBurrowIndexes[2] = 4;
                            GeneratedBurrowIndexes[3] = 0;
                            GeneratedBurrowIndexes[4] = 3;
                            GeneratedBurrowIndexes[5] = 5;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 4, 8 }),
                                new Motor4Controller.Relations(new[] { 0, 5, 9 })
                            };
                        // Triples (1,3,5) and (0,2,4) give {1,5,9} and {0,4,8}; across the four
                        // options each triple starts at 0 or 1, takes its middle from 2 or 3 and
                        // its last from 4 or 5.
                        case 3:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 3;
                            GeneratedBurrowIndexes[2] = 5;
                            GeneratedBurrowIndexes[3] = 0;
                            GeneratedBurrowIndexes[4] = 2;
                            GeneratedBurrowIndexes[5] = 4;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 5, 9 }),
                                new Motor4Controller.Relations(new[] { 0, 4, 8 })
                            };
                    }

                    break;
                // Nine indexes as three triples; each relation keeps the first index and adds 1 to
                // the second and 2 to the third, so option 0 turns (0,4,7), (1,5,6), (2,3,8) into
                // {0,5,9}, {1,6,8}, {2,4,10}.
                case Motor4Controller.RelationsType.Matrix3x3:
                    GeneratedBurrowIndexes = new int[9];
                    switch (option)
                    {
                        case 0:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 4;
                            GeneratedBurrowIndexes[2] = 7;
                            GeneratedBurrowIndexes[3] = 1;
                            GeneratedBurrowIndexes[4] = 5;
                            GeneratedBurrowIndexes[5] = 6;
                            GeneratedBurrowIndexes[6] = 2;
                            GeneratedBurrowIndexes[7] = 3;
                            GeneratedBurrowIndexes[8] = 8;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 5, 9 }),
                                new Motor4Controller.Relations(new[] { 1, 6, 8 }),
                                new Motor4Controller.Relations(new[] { 2, 4, 10 })
                            };
                        // Triples (0,5,7), (1,4,8), (2,3,6) give {0,6,9}, {1,5,10}, {2,4,8}.
                        case 1:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 5;
                            GeneratedBurrowIndexes[2] = 7;
                            GeneratedBurrowIndexes[3] = 1;
                            GeneratedBurrowIndexes[4] = 4;
                            GeneratedBurrowIndexes[5] = 8;
                            GeneratedBurrowIndexes[6] = 2;
                            GeneratedBurrowIndexes[7] = 3;
                            GeneratedBurrowIndexes[8] = 6;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 6, 9 }),
                                new Motor4Controller.Relations(new[] { 1, 5, 10 }),
                                new Motor4Controller.Relations(new[] { 2, 4, 8 })
                            };
                        // Starts with the triple led by 1: (1,4,8), (0,5,6), (2,3,7) give
                        // {1,5,10}, {0,6,8}, {2,4,9}.
                        case 2:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 4;
                            GeneratedBurrowIndexes[2] = 8;
                            GeneratedBurrowIndexes[3] = 0;
                            GeneratedBurrowIndexes[4] = 5;
                            GeneratedBurrowIndexes[5] = 6;
                            GeneratedBurrowIndexes[6] = 2;
                            GeneratedBurrowIndexes[7] = 3;
                            GeneratedBurrowIndexes[8] = 7;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 5, 10 }),
                                new Motor4Controller.Relations(new[] { 0, 6, 8 }),
                                new Motor4Controller.Relations(new[] { 2, 4, 9 })
                            };
                        // Triples (2,3,7), (1,5,8), (0,4,6) give {2,4,9}, {1,6,10}, {0,5,8}; in
                        // every option the triples start with 0, 1 and 2 in some order, take
                        // middles from 3..5 and lasts from 6..8.
                        case 3:
                            GeneratedBurrowIndexes[0] = 2;
                            GeneratedBurrowIndexes[1] = 3;
                            GeneratedBurrowIndexes[2] = 7;
                            GeneratedBurrowIndexes[3] = 1;
                            GeneratedBurrowIndexes[4] = 5;
                            GeneratedBurrowIndexes[5] = 8;
                            GeneratedBurrowIndexes[6] = 0;
                            GeneratedBurrowIndexes[7] = 4;
                            GeneratedBurrowIndexes[8] = 6;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 2, 4, 9 }),
                                new Motor4Controller.Relations(new[] { 1, 6, 10 }),
                                new Motor4Controller.Relations(new[] { 0, 5, 8 })
                            };
                    }

                    break;
                // Twelve indexes as four triples, and each relation repeats its triple unchanged;
                // in every option firsts come from 0..3, middles from 4..7 and lasts from 8..11.
                case Motor4Controller.RelationsType.Matrix3x4:
                    GeneratedBurrowIndexes = new int[12];
                    switch (option)
                    {
                        // Only here do the relations run in a different order from the index
                        // groups: the groups are (0,7,11), (3,5,8), (1,6,10), (2,4,9), while the
                        // relations are ordered by first index 0, 1, 2, 3.
                        case 0:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 7;
                            GeneratedBurrowIndexes[2] = 11;
                            GeneratedBurrowIndexes[3] = 3;
                            GeneratedBurrowIndexes[4] = 5;
                            GeneratedBurrowIndexes[5] = 8;
                            GeneratedBurrowIndexes[6] = 1;
                            GeneratedBurrowIndexes[7] = 6;
                            GeneratedBurrowIndexes[8] = 10;
                            GeneratedBurrowIndexes[9] = 2;
                            GeneratedBurrowIndexes[10] = 4;
                            GeneratedBurrowIndexes[11] = 9;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 7, 11 }),
                                new Motor4Controller.Relations(new[] { 1, 6, 10 }),
                                new Motor4Controller.Relations(new[] { 2, 4, 9 }),
                                new Motor4Controller.Relations(new[] { 3, 5, 8 })
                            };
                        // Groups and relations match in order: (2,7,10), (3,5,8), (1,6,11),
                        // (0,4,9).
                        case 1:
                            GeneratedBurrowIndexes[0] = 2;
                            GeneratedBurrowIndexes[1] = 7;
                            GeneratedBurrowIndexes[2] = 10;
                            GeneratedBurrowIndexes[3] = 3;
                            GeneratedBurrowIndexes[4] = 5;
                            GeneratedBurrowIndexes[5] = 8;
                            GeneratedBurrowIndexes[6] = 1;
                            GeneratedBurrowIndexes[7] = 6;
                            GeneratedBurrowIndexes[8] = 11;
                            GeneratedBurrowIndexes[9] = 0;
                            GeneratedBurrowIndexes[10] = 4;
                            GeneratedBurrowIndexes[11] = 9;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 2, 7, 10 }),
                                new Motor4Controller.Relations(new[] { 3, 5, 8 }),
                                new Motor4Controller.Relations(new[] { 1, 6, 11 }),
                                new Motor4Controller.Relations(new[] { 0, 4, 9 })
                            };
                        // Same as option 1 except that burrows 1 and 2 trade places as group
                        // leaders, giving (1,7,10) and (2,6,11).
                        case 2:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 7;
                            GeneratedBurrowIndexes[2] = 10;
                            GeneratedBurrowIndexes[3] = 3;
                            GeneratedBurrowIndexes[4] = 5;
                            GeneratedBurrowIndexes[5] = 8;
                            GeneratedBurrowIndexes[6] = 2;
                            GeneratedBurrowIndexes[7] = 6;
                            GeneratedBurrowIndexes[8] = 11;
                            GeneratedBurrowIndexes[9] = 0;
                            GeneratedBurrowIndexes[10] = 4;
                            GeneratedBurrowIndexes[11] = 9;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 7, 10 }),
                                new Motor4Controller.Relations(new[] { 3, 5, 8 }),
                                new Motor4Controller.Relations(new[] { 2, 6, 11 }),
                                new Motor4Controller.Relations(new[] { 0, 4, 9 })
                            };
                        // Groups (1,4,8), (3,5,10), (0,7,11), (2,6,9), the same relations the
                        // fallback at the end of the method returns.
                        case 3:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 4;
                            GeneratedBurrowIndexes[2] = 8;
                            GeneratedBurrowIndexes[3] = 3;
                            GeneratedBurrowIndexes[4] = 5;
                            GeneratedBurrowIndexes[5] = 10;
                            GeneratedBurrowIndexes[6] = 0;
                            GeneratedBurrowIndexes[7] = 7;
                            GeneratedBurrowIndexes[8] = 11;
                            GeneratedBurrowIndexes[9] = 2;
                            GeneratedBurrowIndexes[10] = 6;
                            GeneratedBurrowIndexes[11] = 9;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 4, 8 }),
                                new Motor4Controller.Relations(new[] { 3, 5, 10 }),
                                new Motor4Controller.Relations(new[] { 0, 7, 11 }),
                                new Motor4Controller.Relations(new[] { 2, 6, 9 })
                            };
                    }

                    break;
                // Eight indexes as four pairs, each relation repeating its pair unchanged; in
                // every option first members come from 0..3 and second members from 4..7.
                case Motor4Controller.RelationsType.Matrix2x4:
                    GeneratedBurrowIndexes = new int[8];
                    switch (option)
                    {
                        // Pairs 1 with 4, 3 with 5, 0 with 7 and 2 with 6.
                        case 0:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 4;
                            GeneratedBurrowIndexes[2] = 3;
                            GeneratedBurrowIndexes[3] = 5;
                            GeneratedBurrowIndexes[4] = 0;
                            GeneratedBurrowIndexes[5] = 7;
                            GeneratedBurrowIndexes[6] = 2;
                            GeneratedBurrowIndexes[7] = 6;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 4 }),
                                new Motor4Controller.Relations(new[] { 3, 5 }),
                                new Motor4Controller.Relations(new[] { 0, 7 }),
                                new Motor4Controller.Relations(new[] { 2, 6 })
                            };
                        // Pairs 2 with 4, 1 with 6, 3 with 7 and 0 with 5.
                        case 1:
                            GeneratedBurrowIndexes[0] = 2;
                            GeneratedBurrowIndexes[1] = 4;
                            GeneratedBurrowIndexes[2] = 1;
                            GeneratedBurrowIndexes[3] = 6;
                            GeneratedBurrowIndexes[4] = 3;
                            GeneratedBurrowIndexes[5] = 7;
                            GeneratedBurrowIndexes[6] = 0;
                            GeneratedBurrowIndexes[7] = 5;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 2, 4 }),
                                new Motor4Controller.Relations(new[] { 1, 6 }),
                                new Motor4Controller.Relations(new[] { 3, 7 }),
                                new Motor4Controller.Relations(new[] { 0, 5 })
                            };
                        // Pairs 0 with 4, 1 with 7, 3 with 6 and 2 with 5.
                        case 2:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 4;
                            GeneratedBurrowIndexes[2] = 1;
                            GeneratedBurrowIndexes[3] = 7;
                            GeneratedBurrowIndexes[4] = 3;
                            GeneratedBurrowIndexes[5] = 6;
                            GeneratedBurrowIndexes[6] = 2;
                            GeneratedBurrowIndexes[7] = 5;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 4 }),
                                new Motor4Controller.Relations(new[] { 1, 7 }),
                                new Motor4Controller.Relations(new[] { 3, 6 }),
                                new Motor4Controller.Relations(new[] { 2, 5 })
                            };
                        // Pairs 0 with 5, 1 with 7, 2 with 6 and 3 with 4.
                        case 3:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 5;
                            GeneratedBurrowIndexes[2] = 1;
                            GeneratedBurrowIndexes[3] = 7;
                            GeneratedBurrowIndexes[4] = 2;
                            GeneratedBurrowIndexes[5] = 6;
                            GeneratedBurrowIndexes[6] = 3;
                            GeneratedBurrowIndexes[7] = 4;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 5 }),
                                new Motor4Controller.Relations(new[] { 1, 7 }),
                                new Motor4Controller.Relations(new[] { 2, 6 }),
                                new Motor4Controller.Relations(new[] { 3, 4 })
                            };
                    }

                    break;
                // Six indexes as three pairs; each relation keeps the first member and adds 1 to
                // the second, so option 0 turns (1,3), (2,4), (0,5) into {1,4}, {2,5}, {0,6}. In
                // every option first members are 0..2 and second members 3..5.
                case Motor4Controller.RelationsType.Matrix2x3:
                    GeneratedBurrowIndexes = new int[9];
                    switch (option)
                    {
                        case 0:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 3;
                            GeneratedBurrowIndexes[2] = 2;
                            GeneratedBurrowIndexes[3] = 4;
                            GeneratedBurrowIndexes[4] = 0;
                            GeneratedBurrowIndexes[5] = 5;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 4 }),
                                new Motor4Controller.Relations(new[] { 2, 5 }),
                                new Motor4Controller.Relations(new[] { 0, 6 })
                            };
                        // Pairs (1,4), (2,3), (0,5) give {1,5}, {2,4}, {0,6}.
                        case 1:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 4;
                            GeneratedBurrowIndexes[2] = 2;
                            GeneratedBurrowIndexes[3] = 3;
                            GeneratedBurrowIndexes[4] = 0;
                            GeneratedBurrowIndexes[5] = 5;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 5 }),
                                new Motor4Controller.Relations(new[] { 2, 4 }),
                                new Motor4Controller.Relations(new[] { 0, 6 })
                            };
                        // Pairs (1,3), (0,4), (2,5) give {1,4}, {0,5}, {2,6}.
                        case 2:
                            GeneratedBurrowIndexes[0] = 1;
                            GeneratedBurrowIndexes[1] = 3;
                            GeneratedBurrowIndexes[2] = 0;
                            GeneratedBurrowIndexes[3] = 4;
                            GeneratedBurrowIndexes[4] = 2;
                            GeneratedBurrowIndexes[5] = 5;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 1, 4 }),
                                new Motor4Controller.Relations(new[] { 0, 5 }),
                                new Motor4Controller.Relations(new[] { 2, 6 })
                            };
                        // Pairs (2,3), (1,5), (0,4) give {2,4}, {1,6}, {0,5}.
                        case 3:
                            GeneratedBurrowIndexes[0] = 2;
                            GeneratedBurrowIndexes[1] = 3;
                            GeneratedBurrowIndexes[2] = 1;
                            GeneratedBurrowIndexes[3] = 5;
                            GeneratedBurrowIndexes[4] = 0;
                            GeneratedBurrowIndexes[5] = 4;

                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 2, 4 }),
                                new Motor4Controller.Relations(new[] { 1, 6 }),
                                new Motor4Controller.Relations(new[] { 0, 5 })
                            };
                    }

                    break;
                // Only two layouts exist, so the four options share them two by two and each
                // layout is chosen half the time; each relation keeps the first member and adds 2
                // to the second.
                case Motor4Controller.RelationsType.Matrix2x2:
                    GeneratedBurrowIndexes = new int[4];
                    switch (option)
                    {
                        // Pairs (0,2) and (1,3) become {0,4} and {1,5}.
                        case 0:
                        case 1:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 2;
                            GeneratedBurrowIndexes[2] = 1;
                            GeneratedBurrowIndexes[3] = 3;
                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 4 }),
                                new Motor4Controller.Relations(new[] { 1, 5 })
                            };
                        // Pairs (0,3) and (1,2) become {0,5} and {1,4}.
                        case 2:
                        case 3:
                            GeneratedBurrowIndexes[0] = 0;
                            GeneratedBurrowIndexes[1] = 3;
                            GeneratedBurrowIndexes[2] = 1;
                            GeneratedBurrowIndexes[3] = 2;
                            return new[]
                            {
                                new Motor4Controller.Relations(new[] { 0, 5 }),
                                new Motor4Controller.Relations(new[] { 1, 4 })
                            };
                    }

                    break;
            }

            // Reached only for a RelationsType none of the cases handle; it returns the Matrix3x4
            // option 3 relations without writing GeneratedBurrowIndexes, so that array still holds
            // what the last handled call wrote.
            return new[]
            {
                new Motor4Controller.Relations(new[] { 1, 4, 8 }),
                new Motor4Controller.Relations(new[] { 3, 5, 10 }),
                new Motor4Controller.Relations(new[] { 0, 7, 11 }),
                new Motor4Controller.Relations(new[] { 2, 6, 9 })
            };
        }
    }
}
