<?xml version="1.0" encoding="utf-8"?>
<!-- A version 1 project (name and mode at the root) to version 2. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" indent="yes"/>
  <xsl:template match="/project">
    <project type="{@type}" version="2">
      <general>
        <name><xsl:value-of select="name"/></name>
        <mode><xsl:value-of select="mode"/></mode>
      </general>
      <language language="en"/>
    </project>
  </xsl:template>
</xsl:stylesheet>
