/*
 * Saves and loads a recorded level, meaning the highway plus its car and hazard lists, to
 * recording.txt in the working directory using BinaryFormatter. Load reads the three objects back
 * in the order Save wrote them and replaces the public fields.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : SingletonScript<LevelManager>
{
    public SerHighway savedHighway;
    public List<SerHazard> savedHazards;
    public List<SerCar> savedCars;

    public bool running = false;

    public void Save() {
        string path = "recording.txt";
        SerializeDataToFile(path);
        Debug.Log("Level saved");
    }

    void SerializeDataToFile(string filename) {
        Stream fileStream = File.Open(filename, FileMode.Create);
        BinaryFormatter serializer = new BinaryFormatter();
        // The write order is highway, cars, hazards, and DeserializeStream depends on it.
        serializer.Serialize(fileStream, savedHighway);
        serializer.Serialize(fileStream, savedCars);
        serializer.Serialize(fileStream, savedHazards);
        fileStream.Close();
    }

    public void Load() {
        string path = "recording.txt";
        // These lists are cleared before the file is opened, so if the file is missing they are
        // left empty when File.Open throws.
        savedHazards.Clear();
        savedCars.Clear();
        Stream fileStream = File.Open(path, FileMode.Open);
        try {
            DeserializeStream(fileStream);
        } finally {
            fileStream.Close();
        }
    }

    void DeserializeStream(Stream stream) {
        BinaryFormatter serializer = new BinaryFormatter();
        // Each cast must match the type written at the same position in the stream.
        savedHighway = (SerHighway)serializer.Deserialize(stream);
        savedCars = (List<SerCar>)serializer.Deserialize(stream);
        savedHazards = (List<SerHazard>)serializer.Deserialize(stream);
        Debug.Log("Level has " + savedHighway.segmentNames.Count + " segments");
        Debug.Log("Loaded in " + savedCars.Count + " cars");
        Debug.Log("Loaded in " + savedHazards.Count + " hazards");
    }
}
