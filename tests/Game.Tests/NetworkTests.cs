/*
 * Checks that ByteStream gives back an int, a float, a bool and a Vector3 with the values and in
 * the order they were written.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class NetworkTests
	{
		[Fact]
		public void ByteStreamRoundTripsAPacketInWriteOrder()
		{
			var writer = new ByteStream();
			writer.Serialize(7);
			writer.Serialize(1.5f);
			writer.Serialize(true);
			writer.Serialize(new Vector3(1f, -2f, 3.25f));

			// The reader is built on the writer's bytes and reads the values in write order.
			var reader = new ByteStream(writer.Bytes);
			int kind = 0; float time = 0f; bool flag = false; Vector3 position = Vector3.zero;
			reader.Deserialize(ref kind);
			reader.Deserialize(ref time);
			reader.Deserialize(ref flag);
			reader.Deserialize(ref position);

			Assert.Equal(7, kind);
			Assert.Equal(1.5f, time);
			Assert.True(flag);
			Assert.Equal(new Vector3(1f, -2f, 3.25f), position);
		}
	}
}
