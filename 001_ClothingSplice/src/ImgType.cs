/*
 * Two image kinds; layers created by the text tool in SetTextAreaState are marked NewPicture.
 */
using System;


namespace ClothingSplice
{
    public enum ImgType
    {
        Picture,
        NewPicture 
    };
}
