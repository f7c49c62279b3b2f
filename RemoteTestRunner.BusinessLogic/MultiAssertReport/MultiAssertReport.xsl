<?xml version="1.0" encoding="utf-8"?>
<!-- The multi-assert report. RtrLib hands in <Files><File>path</File>...</Files>, one file for each
     *.MultiAssertOutput.xml of a run, and each file holds one TestClassResults element. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />

  <xsl:template match="/">
    <html>
      <head>
        <title>Multi-Assert Report</title>
      </head>
      <body>
        <h1>Multi-Assert Report</h1>
        <xsl:apply-templates select="document(Files/File)/TestClassResults" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="TestClassResults">
    <h2>Test Class: <xsl:value-of select="@Name" /></h2>
    <h3>Summary</h3>
    <xsl:for-each select="TestMethodsSummary/TestMethodSummary">
      <table border="1">
        <tr><th colspan="2">Test Method: <xsl:value-of select="@Name" /></th></tr>
        <tr><th>Input</th><th>Missing</th></tr>
        <xsl:for-each select="InputsSummary/InputSummary">
          <tr><td><xsl:value-of select="@Name" /></td><td><xsl:value-of select="@Missing" /></td></tr>
        </xsl:for-each>
        <tr><th>Assert</th><th>Missing</th></tr>
        <xsl:for-each select="AssertsSummary/AssertSummary">
          <tr><td><xsl:value-of select="@Name" /></td><td><xsl:value-of select="@Missing" /></td></tr>
        </xsl:for-each>
      </table>
    </xsl:for-each>
    <h3>Runs</h3>
    <xsl:for-each select="TestMethods/TestMethod">
      <h4>Run <xsl:value-of select="position()" />: <xsl:value-of select="@Name" /></h4>
      <table border="1">
        <tr><th>Input</th><th>Value</th><th>Missing</th></tr>
        <xsl:for-each select="Inputs/Input">
          <tr><td><xsl:value-of select="@Name" /></td><td><xsl:value-of select="@Value" /></td><td><xsl:value-of select="@Missing" /></td></tr>
        </xsl:for-each>
      </table>
      <table border="1">
        <tr><th>Assert</th><th>Expected</th><th>Actual</th><th>Passed</th><th>Message</th><th>Missing</th><th>Error</th></tr>
        <xsl:for-each select="Asserts/Assert">
          <tr>
            <td><xsl:value-of select="@Name" /></td>
            <td><xsl:value-of select="@Expected" /></td>
            <td><xsl:value-of select="@Actual" /></td>
            <td><xsl:value-of select="@TestPassed" /></td>
            <td><xsl:value-of select="@Message" /></td>
            <td><xsl:value-of select="@Missing" /></td>
            <td><xsl:value-of select="ErrorException/@Message" /></td>
          </tr>
        </xsl:for-each>
      </table>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
