/// <summary>
/// Item identifiers; the explicit values keep each item's number stable if entries are reordered.
/// </summary>
public enum ItemCodeName
{
    FlintOne=0,
    GaramMasala=1,
    BlackPepper=2,
    Ricin=3,
    MovieTicket=4,
    FlintTwo=5,
    FlintThree=6,
    T_shirt=7,
    Chili=8,
    WeddingPhoto=9,
    wick = 10,
    cardboard = 11,
    nitroglycerin = 12,
}
