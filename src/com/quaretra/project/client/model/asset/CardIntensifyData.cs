/*
 * Asset row made of paired values, each slot being a double followed by an int Price field. There
 * are five groups of slots: one of ten, then four of five each. Every field takes its value from
 * the JSON key that matches its name.
 */
namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Card Intensify
    /// </summary>
    public class CardIntensifyData : IAsset
    {
        /// <summary>
        /// Field names are the JSON keys, so renaming any field leaves it at 0.0 or 0 after
        /// deserialization, with no error.
        /// </summary>
        public double R1;
        public int R1Price;
        public double R2;
        public int R2Price;
        public double R3;
        public int R3Price;
        public double R4;
        public int R4Price;
        public double R5;
        public int R5Price;
        public double R6;
        public int R6Price;
        public double R7;
        public int R7Price;
        public double R8;
        public int R8Price;
        public double R9;
        public int R9Price;
        public double R10;
        public int R10Price;

        /// <summary>
        /// From this group on each group has five slots instead of ten, so code that walks slot
        /// numbers needs a limit for each group.
        /// </summary>
        public double S1;
        public int S1Price;
        public double S2;
        public int S2Price;
        public double S3;
        public int S3Price;
        public double S4;
        public int S4Price;
        public double S5;
        public int S5Price;

        public double A1;
        public int A1Price;
        public double A2;
        public int A2Price;
        public double A3;
        public int A3Price;
        public double A4;
        public int A4Price;
        public double A5;
        public int A5Price;

        public double B1;
        public int B1Price;
        public double B2;
        public int B2Price;
        public double B3;
        public int B3Price;
        public double B4;
        public int B4Price;
        public double B5;
        public int B5Price;

        public double C1;
        public int C1Price;
        public double C2;
        public int C2Price;
        public double C3;
        public int C3Price;
        public double C4;
        public int C4Price;
        public double C5;
        public int C5Price;
    }
}
