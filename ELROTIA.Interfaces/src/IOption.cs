/*
 * An option page is identified by an ID, a name and an image, stores its settings through Save,
 * and exposes the ApplyEnable event.
 */
using System;
using System.Drawing;

namespace ELROTIA.Interfaces
{
    public interface IOption
    {
        event ApplyChangedHandler ApplyEnable;

        void SetID(int i);

        int GetID();

        void SetName(String name);

        String GetName();

        void SetImage(Image img);

        Image GetImage();

        void Save();
    }
}
